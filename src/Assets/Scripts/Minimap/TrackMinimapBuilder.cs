/*
 * Build reads the track builder's points and runs its steps in order: it sums the segment lengths,
 * then measures the heights, then projects the points into the viewport. MeasureHeights stores the
 * height range that SetHeightColor divides by, so height colours come out white until Build has
 * run. The results stay in the public properties until the next Build.
 */
using UnityEngine;

namespace Minimap
{
	// Fits the track into a viewport (x and z on screen, y kept as the height) and measures its length and heights.
	public class TrackMinimapBuilder
	{
		/// <summary>
		/// The two gradient ends. Heights below zero fade from white toward s_lowColor, and heights
		/// above zero fade toward s_highColor.
		/// </summary>
		private static readonly Color s_lowColor = new Color(0.2f, 0.4f, 1.0f);
		private static readonly Color s_highColor = new Color(1.0f, 0.25f, 0.1f);

		private TrackBuilder m_trackBuilder;
		/// <summary>
		/// The largest absolute height, so height zero maps to t=0 rather than the lowest point.
		/// For example, with a minimum of -5 and a maximum of 20 the range is 20, and y=-5 gives
		/// t=-0.25.
		/// </summary>
		private float m_heightRange;

		public Vector3[] trackPoints { get; private set; }
		public int startPointIndex { get; private set; }
		public int finishPointIndex { get; private set; }
		public float trackLength { get; private set; }
		public int finishDistance { get; private set; }
		public float minHeight { get; private set; }
		public float maxHeight { get; private set; }
		public float finishHeight { get; private set; }
		public float avgHeight { get; private set; }
		public float heightVariance { get; private set; }
		public Color zeroHeightColor { get; } = Color.white;

		public TrackMinimapBuilder(TrackBuilder trackBuilder)
		{
			m_trackBuilder = trackBuilder;
		}

		public void Build(RectTransform viewport, float padding)
		{
			var points = m_trackBuilder.trackPoints;
			int count = points.Length;
			startPointIndex = 0;
			// An empty track or one with a single point finishes at index 0.
			finishPointIndex = Mathf.Max(0, count - 1);
			trackLength = 0;
			for (int i = 1; i < count; i++)
			{
				trackLength += Vector3.Distance(points[i - 1], points[i]);
			}
			// The length is rounded to the nearest whole unit, so 1234.6 becomes 1235.
			finishDistance = Mathf.RoundToInt(trackLength);
			MeasureHeights(points);
			trackPoints = Project(points, viewport.rect, padding);
		}

		private void MeasureHeights(Vector3[] points)
		{
			int count = points.Length;
			// All heights are reset first, so an empty track leaves zeros.
			minHeight = maxHeight = finishHeight = avgHeight = heightVariance = 0;
			if (count == 0)
				return;

			minHeight = maxHeight = points[0].y;
			float sum = 0;
			foreach (var point in points)
			{
				minHeight = Mathf.Min(minHeight, point.y);
				maxHeight = Mathf.Max(maxHeight, point.y);
				sum += point.y;
			}
			avgHeight = sum / count;
			float squares = 0;
			foreach (var point in points)
			{
				squares += (point.y - avgHeight) * (point.y - avgHeight);
			}
			// This is the population variance, divided by count. Heights 0, 2 and 4 give avg 2 and
			// squares 4+0+4=8, so the variance is 8/3≈2.67.
			heightVariance = squares / count;
			finishHeight = points[finishPointIndex].y;
			m_heightRange = Mathf.Max(Mathf.Abs(minHeight), Mathf.Abs(maxHeight));
		}

		// Uniform scale keeps the track's shape; the track is centred in the padded viewport.
		private static Vector3[] Project(Vector3[] points, Rect area, float padding)
		{
			var result = new Vector3[points.Length];
			if (points.Length == 0)
				return result;

			float minX = points[0].x, maxX = minX, minZ = points[0].z, maxZ = minZ;
			foreach (var point in points)
			{
				minX = Mathf.Min(minX, point.x);
				maxX = Mathf.Max(maxX, point.x);
				minZ = Mathf.Min(minZ, point.z);
				maxZ = Mathf.Max(maxZ, point.z);
			}
			// The extent is clamped at 1, so a track lying along a single axis gives no division
			// by zero.
			float sizeX = Mathf.Max(maxX - minX, 1.0f);
			float sizeZ = Mathf.Max(maxZ - minZ, 1.0f);
			// The tighter axis sets one scale for both axes. In a 200×100 area with padding 10, a
			// track 360 by 90 gets min(180/360, 80/90)=0.5. That makes offsetX=(200-180)/2=10 and
			// offsetZ=(100-45)/2=27.5.
			float scale = Mathf.Min((area.width - 2 * padding) / sizeX, (area.height - 2 * padding) / sizeZ);
			// The offsets use the real extent rather than the clamped one, so the track sits
			// centred and the padding is what remains on the tighter axis.
			float offsetX = (area.width - (maxX - minX) * scale) / 2;
			float offsetZ = (area.height - (maxZ - minZ) * scale) / 2;
			for (int i = 0; i < points.Length; i++)
			{
				// Positions are measured from the area's corner, because area.x and area.y are not
				// added.
				result[i] = new Vector3(offsetX + (points[i].x - minX) * scale, points[i].y, offsetZ + (points[i].z - minZ) * scale);
			}
			return result;
		}

		public Rect GetViewportRect(RectTransform viewport)
		{
			var rect = viewport.rect;
			// With a null camera, RectTransformUtility takes the world point as the screen point,
			// which fits an overlay canvas.
			Vector2 min = RectTransformUtility.WorldToScreenPoint(null, viewport.TransformPoint(rect.min));
			Vector2 max = RectTransformUtility.WorldToScreenPoint(null, viewport.TransformPoint(rect.max));
			return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		}

		// t from -1 (lowest) through 0 (zero height) to 1 (highest).
		public void SetHeightColor(ref Color color, float t)
		{
			// Color.Lerp clamps t, so values beyond ±1 keep the end colour. t=-0.5 lands halfway
			// between white and the low colour.
			color = t < 0 ? Color.Lerp(zeroHeightColor, s_lowColor, -t) : Color.Lerp(zeroHeightColor, s_highColor, t);
		}

		public void SetHeightColor(ref Color color, Vector3 point)
		{
			// A zero range, from a flat track at height zero or before Build, gives white.
			SetHeightColor(ref color, m_heightRange > 0 ? point.y / m_heightRange : 0);
		}
	}
}
