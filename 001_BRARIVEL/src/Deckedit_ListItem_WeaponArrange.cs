/*
 * Cell of an eight-column weapon-arrangement grid: its index gives the grid position, UpdateDisp
 * decides whether the cell is enabled, and enabling changes an overlay colour and an icon.
 */
using System;
using BRARIVEL;
using UnityEngine;

public class Deckedit_ListItem_WeaponArrange : UIBase {
    bool             isEnable = false;
    bool             isLimit = false;
    int              m_index;
    Action< Deckedit_ListItem_WeaponArrange > m_didTap;

    public bool IsEnable {
        get {
            return isEnable;
        }
        set {
            isEnable = value;
            // The field is set first so that DefaultColor reads the new state.
            SetColor(DefaultColor);
            GetScript<UISprite>("EnableIcon").gameObject.SetActive(isEnable);
        }
    }

    public int Index {
        get {
            return m_index;
        }
    }

    /// <summary>
    /// Example: index 13 gives GridX 5 and GridY 1.
    /// </summary>
    public int GridX {
        get {
            return m_index % 8;
        }
    }

    public int GridY {
        get {
            return m_index / 8;
        }
    }

    /// <summary>
    /// Enabled cells get a fully transparent overlay, disabled ones half-transparent black.
    /// </summary>
    public Color DefaultColor {
        get {
            if( IsEnable )
            {
                return new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
            return new Color(0.0f, 0.0f, 0.0f, 0.5f);
        }
    }

    public void Init( int index, Action<Deckedit_ListItem_WeaponArrange> didTap = null )
    {
        IsEnable = true;

        m_index = index;
        m_didTap = didTap;

        UpdateDisp();
    }
    
    public void UpdateDisp() {
        IsEnable = true;

        // Columns 0 to 3 are always disabled.
        if( GridX < 4 )
        {
            IsEnable = false;
            return;
        }
        // Any non-null entry of DeckList that is not weapon data disables the cell; null and
        // weapon entries are ignored.
        foreach(var deck in Deckedit_Screen_Edit.DeckList)
        {
            if(deck == null)
            {
                continue;
            }
            if(deck.IsWeaponData)
            {
                continue;
            }
            IsEnable = false;
        }
    }

    public void SetColor( UnityEngine.Color col ){
        GetScript<UITexture>( "Texture" ).color = col;
    }

    void OnClick( )
    {
        if( m_didTap != null )
            m_didTap( this );
    }
}
