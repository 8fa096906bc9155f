/*
 * Marks the canvas that other UI scales against; canvas stays null until Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
public class ReferenceCanvasScaler : MonoBehaviour
{
    public Canvas canvas
    {
        get;
        private set;
    }

    private void Start()
    {
        canvas = GetComponent<Canvas>();   
    }
}
