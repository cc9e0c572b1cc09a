/*
 * Serves as the base for rows in the majin data scroll lists. It tracks press and drag state from
 * NGUI events, forwards drags to the shared MajinData_ScrollView, and calls m_didTap, when set, on
 * a release without a drag.
 */
using UnityEngine;
using System;

public class MajinData_ListItem : UIBase
{
    /// <summary>
    /// Gives the row height that the scroll views add into their total list length.
    /// </summary>
    public int CellSize = 300;
    public bool isPress { get; private set; }
    public bool isDrag { get; private set; }
    private Action<MajinData_ListItem> m_didTap = null;

    public void Init()
    {

    }

    private void OnPress(bool isFlag)
    {
        isPress = isFlag;
        if (isFlag)
        {
            isDrag = false;
            return;
        }
        // A release after dragging does not count as a tap.
        if (isDrag)
        {
            return;
        }

        if (null != m_didTap)
        {
            m_didTap(this);
        }

    }

    void OnDrag(Vector2 delta)
    {
        isDrag = true;
        MajinData_ScrollView.SharedInstance.MovePanel(delta);
    }
}
