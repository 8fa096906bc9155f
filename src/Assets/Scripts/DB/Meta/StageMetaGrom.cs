/*
 * A stage record giving the resource path of its level.
 */
namespace DB.Meta
{
	public class StageMetaGrom : IDbItem
	{
		public int id { get; set; }
		public string levelResourcePath { get; set; }
	}
}
