/*
 * Shows an upgrade type's icon and tints it with an active or inactive color.
 */
using System.Collections.Generic;
using DB.Meta;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SmallComponents
{
    public class UpgradeTypeSpriteArray : SpriteArrayComponent
    {
        public Color activeColor = Color.yellow;
        public Color inactiveColor = Color.gray;

        /// <summary>
        /// Fixed sprite index per upgrade name, independent of the enum's numeric values; the
        /// sprite order must match this table.
        /// </summary>
        private static readonly Dictionary<UpgradeName, int> m_map = new Dictionary<UpgradeName, int>()
        {
            {UpgradeName.Turbo, 0},
            {UpgradeName.Ecu, 1},
            {UpgradeName.PistonBlock, 2},
            {UpgradeName.Exhaust, 3},
            {UpgradeName.Crankshaft, 4},
            {UpgradeName.Clutch, 5},
            {UpgradeName.Differential, 6},
            {UpgradeName.Gearbox, 7},
            {UpgradeName.Dampers, 8},
            {UpgradeName.AntiRoll, 9},
            {UpgradeName.Wheels, 10},
        };

        public void SetUpgradeTypeImage(UpgradeName type)
        {
            // The one-argument form always shows the inactive tint.
            SetUpgradeTypeImage(type, false);        
        }

        public void SetUpgradeTypeImage(UpgradeName type, bool active)
        {
            // A name missing from the table makes the dictionary indexer throw
            // KeyNotFoundException.
            SetImageByIndex(m_map[type]);
            SetActiveState(active);
        }

        public void SetActiveState(bool active)
        {
            // Only the tint changes; the sprite stays as set.
            m_image.color = active ? activeColor : inactiveColor;
        }
    }
}
