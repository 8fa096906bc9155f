/*
 * Places a monologue character on the left or right of the panel, moving the avatar to the first
 * or last sibling slot and mirroring it when it is on the left.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.SmallComponents
{
	public class MonologueMessagePanel : MonoBehaviour
	{
		public Transform avatarParent;
		public Image characterAvatar;
		public GameObject messageBox;
		public TextMeshProUGUI titleText;
		public TextMeshProUGUI messageText;

	    public void SetOrientation(MonologueCharacterOrientation value)
        {
            // Only the x scale is overwritten, and y and z keep their current values.
            var scale = characterAvatar.transform.localScale;
            if (value == MonologueCharacterOrientation.Left)
            {
				avatarParent.SetAsFirstSibling();
                scale.x = -1;
            }
	        else
	        {
				avatarParent.SetAsLastSibling();
				scale.x = 1;
			}
 
            characterAvatar.transform.localScale = scale;
        }
	}
}
