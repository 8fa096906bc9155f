using UnityEngine;

// The card of an upgrade module in the garage; the skip modal is fitted into it.
public class UpgradeModuleCardTemplate : MonoBehaviour
{
}
