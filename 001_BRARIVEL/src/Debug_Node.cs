/*
 * uGUI debug menu entry: Init writes the Text and hooks the Button, found under the object's own
 * name, to the stored tap callback; SetImageColor tints its Image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BRARIVEL;
using Text = UnityEngine.UI.Text;


public class Debug_Node : UIBase
{
    private Action m_didTap;

    public void Init(string text, Action didTap)
    {
        m_didTap = didTap;

        GetScript<Text>("Text").text = text;

        GetScript<Button>(name).onClick.AddListener(OnClick );
    }

    private void OnClick()
    {
        if (m_didTap != null)
            m_didTap();
    }

    public void SetImageColor(Color col){
        GetScript<Image>(name).color = col;
    }
}
