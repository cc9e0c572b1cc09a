/*
 * Shows a popup with a message and yes/no buttons. Start attaches the enter and cancel sounds to
 * the buttons' onClick lists. Open activates the object, sets the message and restarts the scale
 * tween from its beginning, and Close only deactivates it.
 */
using UnityEngine;

public class BattleYesNoPopup : MonoBehaviour
{

    [SerializeField]
    public UILabel m_labText = null;
    [SerializeField]
    public UIButton m_btnYes = null;
    [SerializeField]
    public UIButton m_btnNo = null;

    [SerializeField]
    public TweenScale m_twScale;

    void Start()
    {
        EventDelegate.Add(m_btnYes.onClick, () =>
        {
            Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        });

        EventDelegate.Add(m_btnNo.onClick, () =>
        {
            Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
        });
    }

    //メッセージの表示指示
    public void Open(string text)
    {
        this.gameObject.SetActive(true);
        m_labText.text = text;
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        m_twScale.enabled = true;
        m_twScale.ResetToBeginning();
    }

    //メッセージ非表示
    public void Close()
    {

        this.gameObject.SetActive(false);
    }
}
