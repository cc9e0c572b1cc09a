/*
 * Plain data for a present list: LIMIT and COUNT integers at the top, then LIST entries that each
 * hold an icon number, title, message, a date string and a CONTAINER of six Item arrays of CN and
 * COUNT.
 */
namespace BRARIVEL.Net.Master
{
    public class MstPresent : MasterDataMember
    {
        public string VER { get; set; }
        public int LIMIT { get; set; }
        public int COUNT { get; set; }
        public List[] LIST { get; set; }

        public class List
        {
            public int ID { get; set; }
            public int ICON { get; set; }
            public string TITLE { get; set; }
            public string MESSAGE { get; set; }
            /// <summary>
            /// Kept as a string; nothing here parses it, so any date handling is up to the caller.
            /// </summary>
            public string PRESENT_DATE { get; set; }
            public Container CONTAINER { get; set; }
        }

        public class Container
        {
            public Item[] ITEM { get; set; }
            public Item[] MATERIAL { get; set; }
            public Item[] DEMON { get; set; }
            public Item[] PARTS { get; set; }
            public Item[] WEAPON { get; set; }
            public Item[] JUNK { get; set; }
        }

        public class Item
        {
            public int CN { get; set; }
            public int COUNT { get; set; }
        }
    }
}
