/*
 * One story dialog line: speaker id, orientation, message localization key with its format
 * parameters, and answer key.
 */
using UI.SmallComponents;

namespace DB.Meta
{
	public class GameStoryDialogItem
	{
		public int characterId { get; set; }
		public MonologueCharacterOrientation orientation { get; set; }
		public string messageLocKey { get; set; }
		public object[] locMessageParams { get; set; }
		public string answerLocKey { get; set; }
	}
}
