/*
 * NGUI list row for debug menus: Init sets the label text and routes the button's click to the
 * stored callback, and SetColor tints the background texture.
 */
using UnityEngine;
using System;
using BRARIVEL;

public class Debug_ListItem : UIBase
{
    private Action m_didTap;

    public void Init(string text, Action didTap)
    {
        m_didTap = didTap;

        GetScript<UILabel>("Label").text = text;

        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    public void SetColor(Color col){
        GetScript<UITexture>("BG").color = col;
    }

    void DidTapItem()
    {
        if (m_didTap != null)
            m_didTap();
    }
}
