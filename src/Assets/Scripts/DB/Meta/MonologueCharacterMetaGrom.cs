/*
 * A monologue speaker record with its name and avatar string.
 */
namespace DB.Meta
{
	public class MonologueCharacterMetaGrom : IDbItem
	{
		public int id { get; set; }
		public string name { get; set; }
		public string avatar { get; set; }
	}
}
