/*
 * Plain data for benediction entries: a VAR string and a LIST whose entries hold name, detail,
 * type, price and remaining count, with no behaviour of their own.
 */
namespace BRARIVEL.Net.Master
{
    public class MstBenediction : MasterDataMember
    {
        public string VAR { get; set; }
        public List[] LIST { get; set; }

        public class List
        {
            public int CN { get; set; }
            public string NAME { get; set; }
            public string DETAIL { get; set; }
            public int TYPE { get; set; }
            public int PRICE { get; set; }
            public int REMAIN { get; set; }
        }
    }
}
