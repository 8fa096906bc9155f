/*
 * A marker component with no members; ObjectRandomView exposes one for each level object.
 */
using UnityEngine;

public class DayNightSwitcher : MonoBehaviour
{
}
