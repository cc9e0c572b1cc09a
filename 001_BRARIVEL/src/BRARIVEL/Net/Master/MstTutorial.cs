/*
 * Master data type that adds only a VER string to its base.
 */
namespace BRARIVEL.Net.Master
{
    public class MstTutorial : MasterDataMember
    {
        public string VER { get; set; }
    }
}
