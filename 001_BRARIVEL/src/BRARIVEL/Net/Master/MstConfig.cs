/*
 * Plain configuration data with one integer under VALUE and one message string under TEXT, each
 * wrapped in its own nested class, with no logic.
 */
namespace BRARIVEL.Net.Master
{
    public class MstConfig : MasterDataMember
    {
        public string VER { get; set; }
        public Value VALUE { get; set; }
        public Text TEXT { get; set; }

        public class Value
        {
            public int PVP_USE_AP { get; set; }
        }

        public class Text
        {
            public string JIHEN_END_MESSAGE { get; set; }
        }
    }
}
