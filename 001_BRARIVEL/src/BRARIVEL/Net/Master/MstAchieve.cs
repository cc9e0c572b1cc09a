/*
 * Holds achievement definitions as plain data, with no behaviour beyond property storage. A
 * top-level LIST of goal entries sits beside QUEST, which groups CHAPTER and STORY entries, and a
 * TYPE table of names and details. List, Chapter and Story reuse the same Icon, Reward and Coop
 * nested types, so changing one of those changes every entry shape that embeds it.
 */
namespace BRARIVEL.Net.Master
{
    public class MstAchieve : MasterDataMember
    {
        public string VER { get; set; }
        public List[] LIST { get; set; }
        public Quest QUEST { get; set; }
        /// <summary>
        /// Within MstAchieve the plain name Type means this nested class, not System.Type, so any
        /// reflection code added here must write System.Type in full.
        /// </summary>
        public Type[] TYPE { get; set; }

        public class List
        {
            public int CN { get; set; }
            public int TYPE { get; set; }
            public string NAME { get; set; }
            public string DETAIL { get; set; }
            public Icon ICON { get; set; }
            /// <summary>
            /// List entries carry GOAL_COUNT, while Chapter and Story carry PROG_MAX instead, so
            /// code reading one kind of entry must not expect the other's field.
            /// </summary>
            public int GOAL_COUNT { get; set; }
            public Reward REWARD { get; set; }
            public Coop COOP { get; set; }
            public int PREC { get; set; }
        }

        public class Quest
        {
            public Chapter[] CHAPTER { get; set; }
            public Story[] STORY { get; set; }
        }

        public class Type
        {
            public int TYPE { get; set; }
            public string NAME { get; set; }
            public string DETAIL { get; set; }
        }

        public class Icon
        {
            public string BASE { get; set; }
            public string FACE { get; set; }
        }

        public class Reward
        {
            /// <summary>
            /// Each reward category is its own CollectCount array, and any of them stays null
            /// unless set, as nothing here assigns defaults.
            /// </summary>
            public Classes.CollectCount[] ITEM { get; set; }
            public Classes.CollectCount[] MATERIAL { get; set; }
            public Classes.CollectCount[] DEMON { get; set; }
            public Classes.CollectCount[] DEMON_PARTS { get; set; }
            public Classes.CollectCount[] WEAPON { get; set; }
            public Classes.CollectCount[] JUNK { get; set; }
        }

        public class Coop
        {
            public string GGL_ID { get; set; }
            public string APL_ID { get; set; }
        }

        public class Chapter
        {
            public int CN { get; set; }
            public int CHAPTER_NO { get; set; }
            public string NAME { get; set; }
            public string DETAIL { get; set; }
            public Icon ICON { get; set; }
            public int PROG_MAX { get; set; }
            public Reward REWARD { get; set; }
            public Coop COOP { get; set; }
            public int PREC { get; set; }
        }

        public class Story
        {
            public int CN { get; set; }
            /// <summary>
            /// Stories hold both CHAPTER_NO and STORY_NO while Chapter holds only CHAPTER_NO; no
            /// code here links the two, so matching a story to its chapter is left to callers.
            /// </summary>
            public int CHAPTER_NO { get; set; }
            public int STORY_NO { get; set; }
            public string NAME { get; set; }
            public string DETAIL { get; set; }
            public Icon ICON { get; set; }
            public int PROG_MAX { get; set; }
            public Reward REWARD { get; set; }
            public Coop COOP { get; set; }
            public int PREC { get; set; }
        }
    }
}
