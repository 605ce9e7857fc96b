/*
 * Plain data holders for a user's regiments: each regiment's id, level, star level, stack size and
 * equipped item ids.
 */
namespace HeroUI
{
    public class PublicRegimentInfo
    {
        public string regimentId;
        public int level;
        public int starLevel;

        //unit stack
        public int stackSize;

        //unit equipment
        public string[] itemIds;
    }

    public class PublicUserInfo
    {
        public PublicRegimentInfo[] regiments;
    }
}
