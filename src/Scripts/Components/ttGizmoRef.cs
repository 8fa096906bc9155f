/*
 * Overrides ObjectRandomView hooks with a prefab. The prefab is cloned as a sibling with this
 * object's local position, rotation and scale, and its category and day/night components are read
 * from the prefab asset itself. Bounds come from the spawned clone when one exists, otherwise from
 * a temporary clone.
 */
using UnityEngine;

public class ttGizmoRef : ObjectRandomView
{
	public GameObject	prefab;

	public override bool GetBounds(out Bounds bounds)
	{
		if (prefab == null)
		{
			bounds = new Bounds();
			return false;
		}

		GameObject go;
		// With no spawned clone, a temporary one is built in the same place so that renderer
		// bounds land at the right world position; both exit paths below destroy it at once.
		if (m_isSpawned)
		{
			go = m_spawnedObj;
		}
		else
		{
			go = Instantiate(prefab);
			go.transform.parent = transform.parent;
			go.transform.localPosition = transform.localPosition;
			go.transform.localRotation = transform.localRotation;
			go.transform.localScale = transform.localScale;
		}

		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		if (renderers.Length == 0)
		{
			if (!m_isSpawned)
			{
				DestroyImmediate(go);
			}
			bounds = new Bounds();
			return false;
		}

		// Bounds start from the first renderer and grow to enclose every other renderer in the
		// clone.
		bounds = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i++)
		{
			bounds.Encapsulate(renderers[i].bounds);
		}

		if (!m_isSpawned)
		{
			DestroyImmediate(go);
		}

		return true;
	}

	protected override void SpawnObject()
	{
		if (m_isSpawned || prefab == null)
		{
			return;
		}

		m_spawnedObj = Instantiate(prefab);
		m_spawnedObj.transform.parent = transform.parent;
		m_spawnedObj.transform.localPosition = transform.localPosition;
		m_spawnedObj.transform.localRotation = transform.localRotation;
		m_spawnedObj.transform.localScale = transform.localScale;
		m_isSpawned = true;

	}

	protected override LevelObjectCategory GetLevelObjectCategory()
	{
		return prefab != null ? prefab.GetComponent<LevelObjectCategory>() : null;
	}

	protected override DayNightSwitcher GetDayNightSwitcher()
	{
		return prefab != null ? prefab.GetComponent<DayNightSwitcher>() : null;
	}

	public void PreloadObject()
	{
		if(prefab == null)
			return;

		// The clone is activated for preloading and then destroyed, so only its effect on textures
		// remains.
		var inst = Instantiate(prefab);
        inst.SetActive(true);
        TexturePreloader.PreloadObject(inst);
        inst.SetActive(false);

        Destroy(inst);
	}

}
