using System.Collections.Generic;
using System.Globalization;
using DB.Meta;
using UnityEngine;

public class TrackBuilder : MonoBehaviour
{
	private StageMetaGrom m_stage;
	private Vector3[] m_trackPoints = new Vector3[0];

	// The points of the current stage's track, loaded when the stage changes.
	public Vector3[] trackPoints
	{
		get
		{
			if (m_stage != RaceContextData.lastStage)
			{
				m_stage = RaceContextData.lastStage;
				m_trackPoints = LoadPoints(m_stage.levelResourcePath);
			}
			return m_trackPoints;
		}
	}

	// The stage's level resource is a text file with one "x,y,z" point a line, from start to finish.
	private static Vector3[] LoadPoints(string path)
	{
		var points = new List<Vector3>();
		var asset = Resources.Load<TextAsset>(path);
		if (asset != null)
		{
			foreach (var line in asset.text.Split('\n'))
			{
				var values = line.Split(',');
				if (values.Length == 3)
				{
					points.Add(new Vector3(Parse(values[0]), Parse(values[1]), Parse(values[2])));
				}
			}
		}
		Debug.Log($"[TrackBuilder] {path}: {points.Count} track points");
		return points.ToArray();
	}

	private static float Parse(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture);
	}
}
