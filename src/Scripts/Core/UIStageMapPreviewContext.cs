/*
 * Shows a game-pausing overlay with a minimap of the current track and its stage statistics.
 * OnActivate pauses the game, builds a TrackMinimapBuilder from the scene's TrackBuilder and
 * writes the length and height figures into the labels. OnGUI then draws the road, the start and
 * finish marks and a height legend with immediate-mode GL inside the viewport rect. OnDeactivate
 * resumes the game.
 */
using DI;
using DB.Meta;
using Minimap;
using TMPro;
using UnityEngine;

public class UIStageMapPreviewContext : BaseContext 
{
	[DI.Dependency]
	private GameManager m_gameManager;

	private TrackMinimapBuilder m_minimapBuilder;

	[Header("Stage info")]
	public TextMeshProUGUI stageLengthInfo;
	public TextMeshProUGUI stagePath;
	public TextMeshProUGUI stageNumber;

	[Header("Stage heights")]
	public TextMeshProUGUI finishHeight;
	public TextMeshProUGUI minHeight;
	public TextMeshProUGUI maxHeight;
	public TextMeshProUGUI avgHeight;

	[Header("Render options")]
	public Material material;
	public RectTransform viewport;
	public float padding;
	public float lineHalfThickness = 6.0f;

	private string[] m_heightFormats;
	
	public override void OnActivate() 
	{
		base.OnActivate();

		m_gameManager.SetGamePause(true);
		BuildMinimap();
		StageMetaGrom stage = RaceContextData.lastStage;
		
		stageLengthInfo.text = $"{m_minimapBuilder.finishDistance} / {m_minimapBuilder.trackLength:F0}";
		stagePath.text = stage.levelResourcePath;
		// The labels' authored texts are cached as format templates on the first activation, so
		// later activations format the original text rather than already filled-in text. The
		// average label takes two arguments: the average and the variance.
		m_heightFormats = m_heightFormats ?? new[] { minHeight.text, maxHeight.text, finishHeight.text, avgHeight.text };
		minHeight.text = string.Format(m_heightFormats[0], m_minimapBuilder.minHeight.ToString("F1"));
		maxHeight.text = string.Format(m_heightFormats[1], m_minimapBuilder.maxHeight.ToString("F1"));
		finishHeight.text = string.Format(m_heightFormats[2], m_minimapBuilder.finishHeight.ToString("F1"));
		avgHeight.text = string.Format(m_heightFormats[3], m_minimapBuilder.avgHeight.ToString("F1"), m_minimapBuilder.heightVariance.ToString("F1"));
	}

	private void OnGUI()
    {
		RenderMinimap();
    }

	private void BuildMinimap()
	{
		var trackBuilder = FindObjectOfType<TrackBuilder>();
		m_minimapBuilder = new TrackMinimapBuilder(trackBuilder); 
		m_minimapBuilder.Build(viewport, padding);
	}

	private void RenderMinimap()
	{
		// Nothing is drawn without a material. LoadPixelMatrix makes vertex coordinates pixels,
		// and GL.Viewport limits drawing to the builder's rect for the viewport.
		if (material != null)
		{
			GL.PushMatrix();
			material.SetPass(0);

			GL.LoadPixelMatrix();
			GL.Viewport(m_minimapBuilder.GetViewportRect(viewport));

			RenderStartAndFinishLines();
			RenderMinimapRoad();
			RenderLegend();

			GL.PopMatrix();
		}
	}
	
	private void RenderLegend()
    {
		Color color = Color.white;
		color.a = 0.25f;

		// Draws a 30×210 pixel backing quad at 25% alpha, then 100 strips 2 pixels tall from y 10
		// to 210, colored for t from -1 to 0.98. For example, i = 50 gives t = 0 at y 110.
		GL.Begin(GL.QUADS);
		
		GL.Color(color);
		GL.Vertex3(5.0f, 5.0f, 0.0f);
		GL.Vertex3(35.0f, 5.0f, 0.0f);
		GL.Vertex3(35.0f, 215.0f, 0.0f);
		GL.Vertex3(5.0f, 215.0f, 0.0f);

		color.a = 1.0f;

		for (int i = 0; i < 100; i++)
        {
			float t = 2.0f * i / 100.0f - 1.0f;
			m_minimapBuilder.SetHeightColor(ref color, t);
			GL.Color(color);
			GL.Vertex3(10.0f, 10.0f + 2.0f * i, 0.0f);
			GL.Vertex3(30.0f, 10.0f + 2.0f * i, 0.0f);
			GL.Vertex3(30.0f, 10.0f + 2.0f * (i + 1), 0.0f);
			GL.Vertex3(10.0f, 10.0f + 2.0f * (i + 1), 0.0f);
        }

		GL.End();
	}

	private void RenderStartAndFinishLines()
	{
		var trackPoints = m_minimapBuilder.trackPoints;
		// The start mark reads the point after startPointIndex and the finish mark reads the point
		// before finishPointIndex, so at least two points are required.
		if (trackPoints.Length < 2)
			return;

		Vector3 normal = Vector3.zero;
		// Marks extend 20 pixels past the road's half thickness on each side; with the default 6,
		// that is 26 pixels from the center.
		float halfTrackWidthWithOffset = lineHalfThickness + 20.0f;
		
		GL.Begin(GL.LINES);

		int index = m_minimapBuilder.startPointIndex;
		Vector3 pointA = trackPoints[index];
		Vector3 pointB = trackPoints[index + 1];
		// Track points lie in world XZ, so x and z become screen x and y. The mark runs along the
		// perpendicular to the first segment; it is drawn white for the start and green for the
		// finish.
		Utils.Math.LinearTransformUtils.PerpVectorXZ(pointA, pointB, halfTrackWidthWithOffset, ref normal);
		GL.Color(Color.white);
		GL.Vertex3(pointA.x + normal.x, pointA.z + normal.z, 0.0f);
		GL.Vertex3(pointA.x - normal.x, pointA.z - normal.z, 0.0f);


		index = m_minimapBuilder.finishPointIndex;
		pointA = trackPoints[index];
		pointB = trackPoints[index - 1];
		Utils.Math.LinearTransformUtils.PerpVectorXZ(pointB, pointA, halfTrackWidthWithOffset, ref normal);
		GL.Color(Color.green);
		GL.Vertex3(pointA.x + normal.x, pointA.z + normal.z, 0.0f);
		GL.Vertex3(pointA.x - normal.x, pointA.z - normal.z, 0.0f);

		GL.End();
	}

	private void RenderMinimapRoad()
	{
		Vector3 normal = Vector3.zero;
		var trackPoints = m_minimapBuilder.trackPoints;
		var color = m_minimapBuilder.zeroHeightColor;

		GL.Begin(GL.QUADS);

		// Draws one quad per segment, so n points give n-1 quads. Each end takes its own height
		// color, which GL blends along the segment.
		for (int i = 0, j = trackPoints.Length - 1; i < j; i++)
		{
			var a = trackPoints[i];
			var b = trackPoints[i + 1];
			Utils.Math.LinearTransformUtils.PerpVectorXZ(a, b, lineHalfThickness, ref normal);
			
			m_minimapBuilder.SetHeightColor(ref color, a);
			GL.Color(color);
			GL.Vertex3(a.x - normal.x, a.z - normal.z, 0.0f);
			GL.Vertex3(a.x + normal.x, a.z + normal.z, 0.0f);
			
			m_minimapBuilder.SetHeightColor(ref color, b);
			GL.Color(color);
			GL.Vertex3(b.x + normal.x, b.z + normal.z, 0.0f);
			GL.Vertex3(b.x - normal.x, b.z - normal.z, 0.0f);
		}

		GL.End();
	}

	public override void OnDeactivate()
    {
		// Resumes the game before base deactivation, reversing the pause set in OnActivate.
		m_gameManager.SetGamePause(false);
		base.OnDeactivate();
	}
}
