/*
 * A marker component with no members; ObjectRandomView exposes it as the object's category.
 */
using UnityEngine;

public class LevelObjectCategory : MonoBehaviour
{
}
