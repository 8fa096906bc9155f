// Stand-in for TextMeshPro's UI text: a component that only holds its text and colour (written for this project).
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
	public class TextMeshProUGUI : UIBehaviour
	{
		public string text { get; set; } = "";

		public Color color { get; set; } = Color.white;
	}
}
