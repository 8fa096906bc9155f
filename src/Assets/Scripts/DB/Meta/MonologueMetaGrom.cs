/*
 * A monologue line record tying a message to a character id.
 */
namespace DB.Meta
{
	public class MonologueMetaGrom : IDbItem
	{
		public int id { get; set; }
		public int characterId { get; set; }
		public string message { get; set; }
	}
}
