/*
 * Shows an upgrade type's sprite and, when given a level, a matching background sprite.
 */
using DB.Meta;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SmallComponents
{
    public class UpgradeImage : SpriteArrayComponent
    {
        [Header("Background")]
        public Image backgroundImage;
        public Sprite[] backgroundSprites;

        public void Set(UpgradeName type, int level)
        {
            Set(type);
            // Levels are 1-based: level 1 uses backgroundSprites[0].
            SetBackground(level - 1);
        }

        public void Set(UpgradeName type)
        {
            // The enum's numeric value is the sprite index, so the base sprite order must follow
            // it.
            SetImageByIndex((int) type);
        }

        private void SetBackground(int index)
        {
            if (backgroundImage != null)
            {
                var sprite = GetBackgroundImageByIndex(index);
                // An index outside backgroundSprites yields null, which hides the background
                // image.
                backgroundImage.enabled = sprite != null;
                backgroundImage.sprite = sprite;
            }
        }

        private Sprite GetBackgroundImageByIndex(int index)
        {
            return index >= 0 && index < backgroundSprites.Length ? backgroundSprites[index] : null;
        }
    }
}
