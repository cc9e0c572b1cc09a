/*
 * Deck tab button: Init stores its index and tap callback and shows that index's entries in both
 * number-object arrays, and a click passes the button itself to the callback.
 */
using System;
using BRARIVEL;
using UnityEngine;

public class Deckedit_ListItem_TopDeck : UIBase
{
    public GameObject[] DeckNumberNormal;
    public GameObject[] DeckNumberDisabled;

    int     m_index;
    Action<Deckedit_ListItem_TopDeck> m_didTap;

    public int Index
    {
        get
        {
            return m_index;
        }
    }

    public void Init( int index, Action<Deckedit_ListItem_TopDeck> didTap = null )
    {
        m_index = index;
        m_didTap = didTap;

        // The index must be valid for both arrays or this throws.
        DeckNumberNormal[index].SetActive( true );
        DeckNumberDisabled[index].SetActive( true );

        EventDelegate.Add( GetScript<UIButton>( name ).onClick, DidTapItem );
    }

    void DidTapItem()
    {
        if( m_didTap != null )
            m_didTap( this );
    }
}
