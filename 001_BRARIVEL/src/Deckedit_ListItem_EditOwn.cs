/*
 * Item in the owned-units list that keeps its own DeckeditUnitData. Redraws are deferred:
 * UpdateDisp only raises a flag, and LateUpdate draws once the item is inside the camera frame.
 * Only units not already in the deck and junk not equipped anywhere can be dragged. Dropping onto
 * a deck slot places a demon, sends a weapon through the screen's dispose flow, or equips junk on
 * the demon in that slot.
 */
using System;
using System.Collections.Generic;
using BRARIVEL;
using UnityEngine;

public class Deckedit_ListItem_EditOwn : UIDragDropItem
{
    private UIBase        m_ui;
    private DeckeditUnitData m_data;
    /// <summary>
    /// Set while drawing junk data; the setter also toggles the equipment_select sprite, so it
    /// needs m_ui from Init.
    /// </summary>
    private bool          m_bEquip;

    /// <summary>
    /// Shared by all owned items; set when a drag is allowed and read on release.
    /// </summary>
    static private Deckedit_ListItem_EditOwn DraggingItem;

    public DeckeditUnitData UnitData
    {
        get
        {
            return m_data;
        }
    }

    /// <summary>
    /// -1 means not placed in the deck; this reads UnitData, so the item must have non-null data.
    /// </summary>
    public bool IsDeckJoin
    {
        get
        {
            return !( UnitData.DeckIndex == -1 );
        }
    }

    public bool IsEquip
    {
        get
        {
            return m_bEquip;
        }

        set
        {
            m_bEquip = value;
            m_ui.GetScript<UISprite>( "equipment_select" ).gameObject.SetActive( m_bEquip );
        }
    }

    /// <summary>
    /// UpdateDisp only raises the flag, so the first draw waits for LateUpdate.
    /// </summary>
    public void Init( DeckeditUnitData data )
    {
        m_ui = gameObject.AddComponent<UIBase>();
        m_data = data;

        EventDelegate.Add( m_ui.GetScript<UIButton>( name ).onClick, DidTapItem );

        UpdateDisp();
    }

    /// <summary>
    /// Cleared only after a successful draw, so an item off screen stays pending and draws when it
    /// comes into view.
    /// </summary>
    bool m_bUpdateDisp;

    public void UpdateDisp()
    {
        m_bUpdateDisp = true;
    }

    /// <summary>
    /// The deck number label is written before the null check, so this needs non-null data; items
    /// not in the deck show -1.
    /// </summary>
    public void UpdateView()
    {
        m_ui.GetScript<Transform>("PGM_root_icon").gameObject.SetActive( true );
        m_ui.GetScript<UILabel>( "lab_number" ).text = UnitData.DeckIndex.ToString();

        if( m_data == null )
        {
            return;
        }

        if( m_data.IsDemonData )
        {
            UpdateDispDemon( m_data );
        }
        else if( m_data.IsWeaponData )
        {
            UpdateDispWeapon( m_data );
        }
        else if( m_data.IsJunkData )
        {
            UpdateDispJunk( m_data );
        }
    }

    void LateUpdate()
    {
        if( m_bUpdateDisp == false )
            return;

        if( CameraUtil.IsFrameIn( gameObject ) == false )
            return;

        UpdateView();

        m_bUpdateDisp = false;
    }

    private void UpdateDispDemon( DeckeditUnitData unit )
    {
        DemonData data = unit.DemonData;

        m_ui.GetScript<UILabel>( "PGM_name" ).text = data.ShortName;
        m_ui.GetScript<UILabel>( "PGM_level" ).text = data.LevelText;
        m_ui.GetScript<UILabel>( "PGM_cost" ).text = data.Cost.ToString();
        // The acted marker appears for units placed in the deck.
        m_ui.GetScript<UISprite>( "PGM_acted" ).gameObject.SetActive( IsDeckJoin );
        m_ui.GetScript<UISprite>( "PGM_equip" ).gameObject.SetActive( unit.EquipJunkID != 0L );  // 0はナシ
        m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive( false );
        m_ui.RemoveItems<CommonIcon>();
        CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
    }

    private void UpdateDispWeapon( DeckeditUnitData unit )
    {
        WeaponData data = unit.WeaponData;

        m_ui.GetScript<UILabel>( "PGM_name" ).text = data.ShortName;
        m_ui.GetScript<UILabel>( "PGM_level" ).gameObject.SetActive(false);
        m_ui.GetScript<UILabel>( "PGM_cost" ).text = data.Cost.ToString();
        m_ui.GetScript<UISprite>( "PGM_acted" ).gameObject.SetActive( IsDeckJoin );
        m_ui.GetScript<UISprite>( "PGM_equip" ).gameObject.SetActive( unit.EquipJunkID != 0L );  // 0はナシ
        m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive( data.IsRepairing );
        m_ui.RemoveItems<CommonIcon>();
        CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
    }

    private void UpdateDispJunk( DeckeditUnitData unit )
    {
        JunkData data = unit.JunkData;

        m_ui.GetScript<UILabel>( "PGM_name" ).text = data.Name;
        m_ui.GetScript<UILabel>( "PGM_level" ).gameObject.SetActive(false);
        m_ui.GetScript<UILabel>( "PGM_cost" ).gameObject.SetActive(false);
        // Junk counts as equipped when the screen finds a unit with this junk's ID as its
        // EquipJunkID.
        IsEquip = ( Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromEquipJunkID( data.ID ) != null );
        m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive(false);
        m_ui.RemoveItems<CommonIcon>();
        CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
    }

    /// <summary>
    /// Returning early skips the base call, so no drag starts.
    /// </summary>
    protected override void StartDragging()
    {
        if( IsDeckJoin == true )
            return;

        if( IsEquip == true )
            return;

        DraggingItem = this;
        base.StartDragging();
    }

    protected override void OnDragDropStart()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eICON_CATCH);

        base.OnDragDropStart();

        Deckedit_Screen_Edit.SharedInstance.InstantiatePrefab(gameObject, "fx_btl_deck_icon_catch" );
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        Sound_Manager.SE.PlaySE(ESEKind.eICON_RELEASE);

        base.OnDragDropRelease( surface );

        // Releases over nothing, or over anything that is not a deck slot, end here without
        // changes or the tutorial update.
        if( surface == null )
            return;

        Deckedit_ListItem_EditDeck deckItem = surface.GetComponent<Deckedit_ListItem_EditDeck>( );
        if( deckItem == null )
            return;

        if( DraggingItem.UnitData.IsDemonData )
        {
            // An empty target slot takes the demon directly; an occupied one redirects it to the
            // index SearchFreeDeckIndex returns, and -1 leaves the demon where it was.
            int deckIndex = -1;

            // 空きにドロップ
            if( deckItem.UnitData == null )
            {
                deckIndex = deckItem.Index;
            }
            else
            {
                // 空きを検索し、ドロップ
                deckIndex = Deckedit_Screen_Edit.SharedInstance.SearchFreeDeckIndex();
            }

            if( deckIndex != -1 )
            {
                DraggingItem.UnitData.DeckIndex = deckIndex;
                Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
            }
        }
        else if( DraggingItem.UnitData.IsWeaponData )
        {
            int deckIndex = -1;

            // 空きにドロップ
            if( deckItem.UnitData == null )
            {
                deckIndex = deckItem.Index;
            }
            else
            {
                // 空きを検索し、ドロップ
                deckIndex = Deckedit_Screen_Edit.SharedInstance.SearchFreeDeckIndex();
            }

            // The weapon itself is not moved here: a clone with NodeIndex cleared and the chosen
            // DeckIndex goes to the dispose screen, and placements change only in its callback.
            if( deckIndex != -1 )
            {
                // データをクローンして
                DeckeditUnitData unitData = DraggingItem.UnitData.Clone();

                // 編成位置情報クリア
                unitData.NodeIndex = -1;

                // 空いてるデッキインデックスを指定
                unitData.DeckIndex = deckIndex;

                // 処分部屋へ飛ぶ
                Deckedit_Screen_Edit.SharedInstance.OpenWeaponDispose( unitData, ( List<DeckeditUnitData> list ) =>
                {
                    // 処分デッキから送られてきたデータでデッキ再構築
                    foreach( DeckeditUnitData eachUnit in list )
                    {
                        // Entries the screen cannot match to one of its units are skipped.
                        DeckeditUnitData unitData2 = Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromUnitData( eachUnit );
                        if( unitData2 == null )
                            continue;

                        // An entry with NodeIndex -1 goes back to the owned list; any other copies
                        // its deck and node indexes.
                        if( eachUnit.NodeIndex == -1 )
                        {
                            // 保持部屋に移動
                            unitData2.DeckIndex = -1;
                            unitData2.NodeIndex = -1;
                        }
                        else
                        {
                            // デッキに並べる
                            unitData2.DeckIndex = eachUnit.DeckIndex;
                            unitData2.NodeIndex = eachUnit.NodeIndex;
                        }
                    }

                    Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
                } );
            }
        }
        else if( DraggingItem.UnitData.IsJunkData )
        {
            // Junk equips only onto an occupied slot holding a demon, replacing whatever junk it
            // had.
            if( deckItem.UnitData != null && deckItem.UnitData.IsDemonData )
            {
                deckItem.UnitData.EquipJunkID = DraggingItem.UnitData.JunkData.ID;

                Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
            }

        }
        // Reached for every drop onto a deck slot, whether or not anything changed.
        TutorialController.UpdatePoint("DECKEDIT_EDIT_DROP");
    }

    private void DidTapItem( )
    {
        Sound_Manager.SE.PlaySE( ESEKind.eTAP );

        if( UnitData == null )
        {
            return;
        }

        if( UnitData.IsDemonData )
        {
            // The detail view works on a clone carrying the equip ID; only Custody is written back
            // on close.
            DemonData Daemon = UnitData.DemonData.Clone();
            Daemon.EquipJunkID = UnitData.EquipJunkID;

            MajinDetails_Screen.Open(Daemon,() =>
            {
                UnitData.DemonData.UpdateCustody( Daemon.Custody );
            });
        }
        else if( UnitData.IsWeaponData )
        {
            WeaponDictionaly_Screen.OpenWeaponDetail( UnitData.WeaponData,
            () =>
            {
                // On close, Custody is reread from the inventory weapon with the same ID, when one
                // exists, and the screen is redrawn.
                WeaponData Data = BRARIVELApp.InventoryData.WeaponList.Find(i => i.ID == UnitData.WeaponData.ID);
                if( Data != null )
                    UnitData.WeaponData.Custody = Data.Custody;
                Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
            });
        }
        else if(UnitData.IsJunkData)
        {
            PopupManager.Create<PopupItemDetail>( "PopupItemDetail" ).Init( UnitData.JunkData );
        }
    }
}
