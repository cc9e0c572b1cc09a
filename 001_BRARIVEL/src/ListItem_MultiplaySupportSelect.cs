/*
 * List row for choosing a support player. SetSupportUserInfo looks up the friend icon and labels
 * the first time they are needed, then fills rank, name and tactics rank and wires the tap. A tap
 * toggles selection. SetSelectAble lets the owner block new picks: Update then disables the
 * collider of every unselected row but leaves selected rows tappable so they can be deselected.
 */
using BRARIVEL.Net;
using UnityEngine;

public class ListItem_MultiplaySupportSelect : UIBase
{
    #region プライベート変数

    private UILabel[] m_labList						= new UILabel[(int)ELabelType.eNum];

    private GameObject m_friendIconObj              = null;

    /// <summary>
    /// The order matches ELabelType: rank, name, tactics rank.
    /// </summary>
    private string[] cLabelObjName                  = new string[] {
                                                            "Lab_Rank_tex"      ,
                                                            "Lab_Name_tex"      ,
                                                            "Lab_Fight_tex"     ,
                                                        };

    private int m_UserID = 0;

    private bool m_isSelectAble = true;

    private bool m_isSelect = false;

    #endregion

    #region プライベート定数

    /// <summary> テキストラベル定数 </summary>
    private enum ELabelType
    {
        /// <summary> Rank表示ラベル </summary>
        eRank           = 0,
        /// <summary> 名前表示ラベル </summary>
        eName           = 1,
        /// <summary> 軍功表示ラベル </summary>
        eBukou          = 2,
        /// <summary> タブ数 </summary>
        eNum            ,
    };

    #endregion

    #region プロパティ

    #endregion

    #region Unity案件

    private void Update()
    {
        // Rechecked every frame, so a SetSelectAble change takes effect on the next frame.
        if (!m_isSelectAble && !m_isSelect)
        {
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    #endregion

    #region 公開メソッド

    public void SetSupportUserInfo(BRARIVEL.Net.ResFriend.Friend info, bool bFriend = true)
    {
        if (m_friendIconObj == null)
        {
            m_friendIconObj = GetScript<Transform>("friend_icon").gameObject;
        }

        m_friendIconObj.SetActive(bFriend);

        // Labels are looked up only when their slot is empty, so repeated calls reuse the cached
        // labels.
        for (int i = 0; i < (int)ELabelType.eNum; i++)
        {
            if (m_labList[i] == null)
            {
                m_labList[i] = GetScript<UILabel>(cLabelObjName[i]);
            }
        }

        m_UserID = info.ID;
        m_labList[(int)ELabelType.eRank].text = info.RANK.ToString();
        m_labList[(int)ELabelType.eName].text = info.NAME;
        m_labList[(int)ELabelType.eBukou].text = info.TAC_RANK.ToString();

        EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, DIdTapSelectSupport);
    }

    public bool GetSelectedUserInfo()
    {
        return m_isSelect;
    }

    public void SetSelectAble(bool isAble)
    {
        m_isSelectAble = isAble;
    }

    public int GetInviteUserID()
    {
        return m_UserID;
    }

    private void DIdTapSelectSupport()
    {
        // Also rejects a new pick that arrives while the collider is still enabled.
        if (!m_isSelectAble && !m_isSelect)
        {
            return;
        }
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        // The first tap selects the row and the second deselects it.
        m_isSelect = !m_isSelect;
    }
    #endregion
}
