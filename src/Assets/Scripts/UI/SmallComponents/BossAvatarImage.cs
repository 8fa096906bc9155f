/*
 * An avatar image that looks up a monologue character by id and loads that character's sprite from
 * Resources.
 */
using DB;
using DB.Meta;
using DI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SmallComponents
{
    public class BossAvatarImage : MonoBehaviour
    {
        public Image image;

        public void SetAlpha(float alpha)
        {
            image.SetAlpha(alpha);
        }

        public void SetAvatar(int characterId)
        {
            var character = DependencyInjector.Resolve<BaseModel>().GetById<MonologueCharacterMetaGrom>(characterId);
            // An unknown character id leaves the current sprite in place. A sprite that cannot be
            // found is set as null.
            if (character != null)
            {
                SetSprite(UIUtils.LoadCharacterSprite(character.avatar));
            }
        }

        public void SetSprite(Sprite sprite)
        {
            image.sprite = sprite;
        }
    }
}
