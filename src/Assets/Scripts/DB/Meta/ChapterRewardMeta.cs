/*
 * A chapter's reward record whose id is its chapterId, so an id lookup finds the chapter.
 */
using DB.Meta.SmallSerializables;

namespace DB.Meta
{
    public class ChapterRewardMeta : IDbItem
    {
        public int id
        {
            get { return chapterId; }
        }

        public int chapterId { get; set; }
        public DropReward reward { get; set; }
    }
}
