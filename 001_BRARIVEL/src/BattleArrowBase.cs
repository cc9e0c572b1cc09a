using UnityEngine;

/// <summary>
/// BattleArrow.cs
/// 타겟 화살표 배틀오브젝트 기본 상태
/// </summary>
public abstract class BattleArrowBase : MonoBehaviour
{
    // 타겟 지시
    public Battle.EDirection m_dbgDir = Battle.EDirection.eLeft;

    /// <summary>
    /// Holds one arrow object per direction, indexed by the direction's enum value.
    /// </summary>
    public GameObject[] m_objArrowTurn = new GameObject[ ( int ) Battle.EDirection.cNum ];

    /// <summary>
    /// Unity calls this in the editor whenever an inspector value changes, so changing m_dbgDir
    /// previews the matching arrow.
    /// </summary>
    private void OnValidate()
    {
        SetCurDirection( m_dbgDir );
    }
    public abstract void SetCurDirection( Battle.EDirection dir );
}
