/*
 * Activates only the arrow object matching the requested direction and deactivates the others in
 * m_objArrowTurn.
 */
using UnityEngine;

public class BattleArrowDir : BattleArrowBase
{
    public override void SetCurDirection( Battle.EDirection dir )
    {
        for( Battle.EDirection i = Battle.EDirection.eLeft; i < Battle.EDirection.cNum; ++i )
        {
            m_objArrowTurn[ ( int ) i ].SetActive( dir == i );
        }
    }
}
