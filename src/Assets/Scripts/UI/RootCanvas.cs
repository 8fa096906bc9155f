/*
 * Exposes the most recently awakened instance through a static field and caches its required
 * Canvas component.
 */
using DI;
using Ads;
using K2D;
using Map;
using UI.Context.Finish.Animations;
using Modules.General;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class RootCanvas : MonoBehaviour
{
	public static RootCanvas instance;

	public Canvas canvas { get; private set; }

	void Awake ()
	{
		canvas = GetComponent<Canvas> ();
		instance = this;
	}
}
