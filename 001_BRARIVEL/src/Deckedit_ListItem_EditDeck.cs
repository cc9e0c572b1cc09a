/*
 * Deck slot that can be dragged and dropped. It keeps only its slot index and reads the unit in
 * that slot from Deckedit_Screen_Edit.SharedInstance on each access, so changes made through other
 * items show on the next redraw. UpdateDisp picks an empty, demon or weapon layout, and a tap
 * opens a detail screen. StartDragging, OnDragDropStart, OnDragDropMove and OnDragDropRelease
 * share the static DraggingItem; with the screen's TabID at 2 a drag carries the equipped junk and
 * a release can unequip it, otherwise a release moves, swaps or removes units.
 */
using System;
using BRARIVEL;
using UnityEngine;

public class Deckedit_ListItem_EditDeck : UIDragDropItem {

    public GameObject RootMajin;
    public GameObject RootEmpty;

    /// <summary>
    /// Created in Init; every child lookup goes through it, so Init must run before any display or
    /// drag method.
    /// </summary>
    UIBase m_ui;

    private int            m_index;

        /// <summary>
        /// Shared by all slots; set in StartDragging only when a drag is allowed, and read by the
        /// later drag callbacks.
        /// </summary>
        static private Deckedit_ListItem_EditDeck DraggingItem;

        public UIBase UI
        {
            get
            {
                return m_ui;
            }
        }

        /// <summary>
        /// Looked up by m_index on every access and never cached; null when the slot is empty.
        /// </summary>
        public DeckeditUnitData UnitData
        {

            get
            {
                return Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromDeckIndex(m_index);
            }
        }

        public int Index
        {
            get
            {
                return m_index;
            }
        }

        public bool IsSetting
        {
            get
            {
                return !( UnitData == null );
            }
        }

        /// <summary>
        /// The UIBase must be added before UpdateDisp, which reads every label through it.
        /// </summary>
        public void Init( int index )
        {
            m_ui = gameObject.AddComponent<UIBase>();

            m_index = index;  // config.id と index が一致する前提で
            UpdateDisp();

            EventDelegate.Add( m_ui.GetScript<UIButton>( name ).onClick, DidTapItem );
        }

        /// <summary>
        /// An empty slot only plays the tap sound. A demon opens its detail screen on a clone
        /// carrying the slot's EquipJunkID, and on close only the clone's Custody is copied back to
        /// the real demon data; a weapon opens its detail screen with an empty close callback.
        /// </summary>
        void DidTapItem( )
        {
            Sound_Manager.SE.PlaySE( ESEKind.eTAP );

            if( UnitData == null )
            {
                return;
            }

            if( UnitData.IsDemonData )
            {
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
                });
            }
        }

        /// <summary>
        /// A unit that is neither demon nor weapon leaves both roots as they were; the slot number
        /// label is written in every case.
        /// </summary>
        public void UpdateDisp()
        {
            DeckeditUnitData unit = UnitData;

            if( unit == null )
            {
                RootEmpty.SetActive( true );
                RootMajin.SetActive( false );
            }
            else if( unit.IsDemonData )
            {
                UpdateDispDemon( unit );
            }
            else if( unit.IsWeaponData )
            {
                UpdateDispWeapon( unit );
            }

            m_ui.GetScript<UILabel>( "PGM_deck_index" ).text = m_index.ToString();
        }

        /// <summary>
        /// Slots are redrawn with other layouts, so each label that those layouts hide is switched
        /// back on here.
        /// </summary>
        public void UpdateDispDemon( DeckeditUnitData unit )
        {
            DemonData data = unit.DemonData;

            RootEmpty.SetActive( false );
            RootMajin.SetActive( true );
            m_ui.GetScript<UILabel>( "PGM_name" ).gameObject.SetActive(true);
            m_ui.GetScript<UILabel>( "PGM_name" ).text = data.ShortName;
            m_ui.GetScript<UILabel>( "PGM_level" ).gameObject.SetActive(true);
            m_ui.GetScript<UILabel>( "PGM_level" ).text = data.LevelText;
            m_ui.GetScript<UILabel>( "PGM_cost" ).gameObject.SetActive(true);
            m_ui.GetScript<UILabel>( "PGM_cost" ).text = data.Cost.ToString();
            m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive( false );

            // With TabID 2 the equipped junk's own icon is shown, loaded asynchronously; otherwise
            // only a marker shows that something is equipped.
            if(Deckedit_Screen_Edit.SharedInstance.TabID == 2){
                m_ui.GetScript<UISprite>( "PGM_equip_icon" ).gameObject.SetActive( false );
                m_ui.GetScript<Transform>( "PGM_equip_item_root" ).gameObject.SetActive(unit.EquipJunkID != 0); // 0はナシ

                // ジャンクIDから
                if(unit.EquipJunkID != 0 ){
                    DeckeditUnitData junkUnit = Deckedit_Screen_Edit.SharedInstance.GetJunkDataFromID( unit.EquipJunkID );

                    if( junkUnit != null && junkUnit.IsJunkData)
                    {
                        JunkData data2 = junkUnit.JunkData;
                        AssetBundleManager.GetAsset( data2.AssetIconPath + data2.AssetIconName, ( UnityEngine.Object asset, bool isError ) =>
                        {
                            // The load can finish after this slot is destroyed; Unity's overloaded
                            // equality makes a destroyed object compare equal to null.
                            if( this == null )
                                return;

                            if( isError )
                                return;

                            // The asset is expected to be a GameObject with a UITexture, whose
                            // texture is copied to the equip icon.
                            UITexture tex = ( asset as GameObject ).GetComponent<UITexture>();

                            m_ui.GetScript<UITexture>( "PGM_equip_item_icon" ).mainTexture = tex.mainTexture;
                        }, true );
                    }
                }
            }else{
                m_ui.GetScript<UISprite>( "PGM_equip_icon" ).gameObject.SetActive( unit.EquipJunkID != 0 );  // 0はナシ
                m_ui.GetScript<Transform>( "PGM_equip_item_root" ).gameObject.SetActive(false);
            }
            // Old icons are removed first so repeated redraws do not stack them.
            m_ui.RemoveItems<CommonIcon>();
            CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
        }

        public void UpdateDispWeapon( DeckeditUnitData unit )
        {
            WeaponData data = unit.WeaponData;

            RootEmpty.SetActive( false );
            RootMajin.SetActive( true );
            m_ui.GetScript<UILabel>( "PGM_name" ).text = data.ShortName;
            m_ui.GetScript<UILabel>( "PGM_level" ).gameObject.SetActive(false);
            m_ui.GetScript<UILabel>( "PGM_cost" ).text = data.Cost.ToString();
            // The break sprite is visible only while the weapon is repairing.
            m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive( data.IsRepairing );
            m_ui.GetScript<UISprite>( "PGM_equip_icon" ).gameObject.SetActive( false );
            m_ui.GetScript<Transform>( "PGM_equip_item_root" ).gameObject.SetActive(false);

            m_ui.RemoveItems<CommonIcon>();
            CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
        }

        /// <summary>
        /// Used when a drag starts with TabID 2, so the dragged slot shows the junk instead of the
        /// demon.
        /// </summary>
        public void UpdateDispJunk( DeckeditUnitData unit )
        {
            JunkData data = unit.JunkData;

            RootEmpty.SetActive( false );
            RootMajin.SetActive( true );
            m_ui.GetScript<UILabel>( "PGM_name" ).text = data.Name;
            m_ui.GetScript<UILabel>( "PGM_level" ).gameObject.SetActive(false);
            m_ui.GetScript<UILabel>( "PGM_cost" ).gameObject.SetActive(false);
            m_ui.GetScript<UISprite>( "PGM_equip_icon" ).gameObject.SetActive(false);
            m_ui.GetScript<Transform>( "PGM_equip_item_root" ).gameObject.SetActive(false);
            m_ui.GetScript<UISprite>( "PGM_break" ).gameObject.SetActive(false);
            m_ui.RemoveItems<CommonIcon>();
            CommonIcon.CreateIcon(m_ui.GetScript<Transform>("PGM_root_icon"), data);
        }

        protected override void Start(){
            transform.localScale = Vector3.one ;

            base.Start();
        }


        /// <summary>
        /// True when the pointer is over nothing, over an object named ContainerOwn, or over an
        /// owned-list item; the release handler then removes the unit from the deck or, with TabID
        /// 2, clears its equipped junk.
        /// </summary>
        bool IsRelease( GameObject surface )
        {
            if( surface == null )
                return true;

            if( surface.name == "ContainerOwn" )
                return true;

            Deckedit_ListItem_EditOwn own = surface.GetComponent<Deckedit_ListItem_EditOwn>();
            if( own != null )
                return true;

            return false;
        }


        protected override void StartDragging()
        {

            DeckeditUnitData tmpUnit = UnitData;
            // Returning without calling the base method means no drag begins, so empty slots
            // cannot be dragged.
            if( tmpUnit == null )
                return;

            // With TabID 2, only a slot whose EquipJunkID resolves to a junk unit can be dragged.
            if( Deckedit_Screen_Edit.SharedInstance.TabID == 2 ){
                DeckeditUnitData junkUnit = Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromJunkID( tmpUnit.EquipJunkID );
                if( junkUnit == null )
                        return;
            }

            DraggingItem = this;
            base.StartDragging();
        }

        protected override void OnDragDropStart()
        {
            Sound_Manager.SE.PlaySE(ESEKind.eICON_CATCH);

            UIPanel panel = gameObject.GetComponent<UIPanel>();
            if (panel != null)
            {
                MonoBehaviour.Destroy(panel);
            }
            base.OnDragDropStart();

            Deckedit_Screen_Edit.SharedInstance.InstantiatePrefab( gameObject, "fx_btl_deck_icon_catch" );


            // A fresh UIBase replaces m_ui and the slot is redrawn as the equipped junk; the
            // redraw is skipped when the junk cannot be found.
            if( Deckedit_Screen_Edit.SharedInstance.TabID == 2 ){
                m_ui = gameObject.AddComponent<UIBase>( );

                DeckeditUnitData unit = DraggingItem.UnitData;

                DeckeditUnitData junkUnit = Deckedit_Screen_Edit.SharedInstance.GetUnitDataFromJunkID(unit.EquipJunkID);
                if( junkUnit != null )
                    UpdateDispJunk( junkUnit );
            }

            CircleView.IsPause = true;
        }

        protected override void OnDragDropMove(Vector2 delta)
        {
            // The anime_deck marker shows while the pointer is over a surface where a release
            // would remove or unequip.
            DraggingItem.UI.GetScript <Transform> ( "anime_deck" ).gameObject.SetActive( IsRelease(UICamera.hoveredObject) );

            base.OnDragDropMove(delta);
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            Sound_Manager.SE.PlaySE(ESEKind.eICON_RELEASE);

            DraggingItem.UI.GetScript <Transform> ( "anime_deck" ).gameObject.SetActive( false );

            CircleView.IsPause = false;

            base.OnDragDropRelease(surface);

            if( Deckedit_Screen_Edit.SharedInstance.TabID == 2 ){
                // Only a release surface clears the equip; a drop anywhere else keeps the junk
                // equipped.
                if( IsRelease(surface) == true )
                {
                    DeckeditUnitData unit = DraggingItem.UnitData;

                    unit.EquipJunkID = 0;//IDリセット
                }
            }
            else
            {
                Deckedit_ListItem_EditDeck deckItem = surface != null ? surface.GetComponent<Deckedit_ListItem_EditDeck>() : null;
                if( deckItem != null )
                {
                    // デッキ間交換
                    if( deckItem.UnitData != null )
                    {
                        DeckeditUnitData unitA = deckItem.UnitData;
                        DeckeditUnitData unitB = DraggingItem.UnitData;

                        // Swap example: dragging the unit at index 5 onto the unit at index 2
                        // leaves the dragged unit at 2 and the other at 5.
                        int deckIndex = unitA.DeckIndex;

                        unitA.DeckIndex = unitB.DeckIndex;
                        unitB.DeckIndex = deckIndex;
                    }
                    else
                    {
                        // デッキに空きがあったので、そこに移動
                        DraggingItem.UnitData.DeckIndex = deckItem.Index;
                    }
                }
                else if( IsRelease( surface ) == true )
                {
                    // 保持状態に戻す ( 出撃停止 )
                    DraggingItem.UnitData.DeckIndex = -1;
                }
            }

            // Runs after every release, including drops that changed nothing.
            Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
        }
    }
