/*
 * Selects and reads a toggle group's choice by position among the active toggles under it, in
 * GetComponentsInChildren order, so both methods share indices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils.UI
{
    public static class ToggleGroupUtils
    {
        public static void SetOn(this ToggleGroup g, int index)
        {
            Toggle[] ts = g.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < ts.Length; i++)
            {
                ts[i].isOn = false;
            }
            g.SetAllTogglesOff();
            // An index outside that range leaves every toggle off.
            if (index >= 0 && ts.Length > index) {
                ts[index].isOn = true;
                g.NotifyToggleOn(ts[index]);
            }
        }

        public static int GetSelectionIndex(this ToggleGroup g)
        {
            Toggle[] ts = g.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < ts.Length; i++)
            {
                if (ts[i].isOn) {
                    return i;
                }
            }
            // -1 means no toggle is on.
            return -1;
        }
    }
}
