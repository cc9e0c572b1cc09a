/*
 * Turns a 1-based rank into one of five sprite names and sets it on m_SpotRank, falling back to
 * the first sprite for any rank out of range.
 */
using UnityEngine;

public class SpotRank : MonoBehaviour {
    public enum ESpotRank
    {
        eRank_1,	// 01
        eRank_2,	// 02
        eRank_3,	// 03
        eRank_4,	// 04
        eRank_5,	// 05

        eNum
    }
    
    public UISprite m_SpotRank;

    public ESpotRank m_Rank;

    private static readonly string[] cSpotRankName = 
    {
        "spot-rank01",
        "spot-rank02",
        "spot-rank03",
        "spot-rank04",
        "spot-rank05",
    };

    public void SetSpriteNameSpotRank( int Rank )
    {
        // Rank 3 gives index 2 and "spot-rank03"; rank 0 or 6 falls outside 0..4 and gives
        // "spot-rank01".
        int iRank		= Rank-1;
      
        if (iRank >= 0 && iRank < (int)ESpotRank.eNum)
        {
            m_SpotRank.spriteName = cSpotRankName[iRank];
        }
        else
        {
            m_SpotRank.spriteName = cSpotRankName[0];
        }
    }
}
