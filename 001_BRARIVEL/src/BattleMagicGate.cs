/*
 * A magic gate battle object that records its owning summoner and grid node and exposes four
 * orthogonal neighbour offsets as its summon range.
 */
using UnityEngine;

public class BattleMagicGate : BattleObjBase
{
    private SNodePos[] m_summonRange = null;
    public SNodePos[] SummonRange{  get{ return m_summonRange; } }

    public void Init( Battle.ESummonerType summoner, int column, int row )
    {
        m_summoner = summoner;

        // Offsets are relative to the gate's node: one column to either side, then one row to
        // either side.
        m_summonRange = new SNodePos[ 4 ];

        m_summonRange[ 0 ].column = 1;
        m_summonRange[ 0 ].row = 0;

        m_summonRange[ 1 ].column = -1;
        m_summonRange[ 1 ].row = 0;

        m_summonRange[ 2 ].column = 0;
        m_summonRange[ 2 ].row = 1;

        m_summonRange[ 3 ].column = 0;
        m_summonRange[ 3 ].row = -1;

        m_nodePos.column = column;
        m_nodePos.row = row;
    }

    void Awake()
    {
        m_objType = Battle.EObjectType.eMagicGate;
    }

    // Update is called once per frame
    protected override void Update()
    {
    }
}
