using UnityEngine;

/// <summary>
/// BattleDirButton.cs
/// 배틀 방향을 변경시켜주는 UI
/// </summary>
public class BattleDirButton : MonoBehaviour
{
    public Battle.EDirection m_direction = Battle.EDirection.eLeft;
    public BattleObjBase     m_battleObj = null;

    // Use this for initialization
    void Awake()
    {
        UIButton uiBtn = this.gameObject.GetComponent< UIButton >();
        // The handler is bound by its name, so renaming OnTapDirBtn silently breaks the click.
        EventDelegate uiOnClick = new EventDelegate( this, "OnTapDirBtn" );
        uiBtn.onClick.Add( uiOnClick );
    }

    /// <summary>
    /// 아군 배틀 오브젝트 방향 전환
    /// </summary>
    public void OnTapDirBtn()
    {
        // m_battleObj has to be assigned in the inspector.
        m_battleObj.Direction = m_direction;
    }
}
