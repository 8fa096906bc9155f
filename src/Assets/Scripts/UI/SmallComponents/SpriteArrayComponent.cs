/*
 * A base component for subclasses that show one sprite from an array, chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.SmallComponents
{
    public class SpriteArrayComponent : MonoBehaviour
    {
        [SerializeField] protected Image m_image;
        public Sprite[] sprites;

        protected void SetImageByIndex(int index)
        {
            // Any index outside the array, including -1, clears the sprite.
            m_image.sprite = index >= 0 && index < sprites.Length ? sprites[index] : null;
        }
    }
}
