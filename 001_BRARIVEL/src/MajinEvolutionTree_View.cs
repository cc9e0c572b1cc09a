/*
 * Screen for choosing a part evolution for one demon, shown as a tree per evolvable part. Init
 * makes one tab per part that has an evolution tree. Each tab calls UpdateTree, which rebuilds the
 * tree recursively from the root part, and UpdateMainMonitor, which previews the demon's stats
 * with a given part swapped in. Tapping a tree node records the evolution target, previews it,
 * lists the required materials and turns the select button on or off. The select button opens a
 * material-selection popup, and its result is sent as an evolve request. The shared fields
 * m_baseMajin, m_baseDemonParts and m_evolutionDemonParts tie these steps together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MajinEvolutionTree_View : UIBase
{
    public static MajinEvolutionTree_View SharedInstance;

    private Action<BRARIVEL.DemonPartsData> m_didTapSelect;
    private Action<MajinEvolutionTree_View> m_didTapClose;

    private MajinParts m_selectParts;

    private MajinEvol_InfoView m_infoView;
    private MajinEvol_TreeItem m_selectTreeItem;

    private UITweenReset m_animeInOut;

    private BRARIVEL.DemonData m_baseMajin;
    private BRARIVEL.DemonPartsData m_baseDemonParts;
    private BRARIVEL.DemonPartsData m_pickupDemonParts;
    private BRARIVEL.DemonPartsData m_evolutionDemonParts;

    public BRARIVEL.DemonPartsData BaseDemonPartsData
    {
        get { return m_baseDemonParts; }
    }

    public BRARIVEL.DemonPartsData EvolutionDemonPartsData
    {
        get { return m_evolutionDemonParts; }
    }

    /// <summary>
    /// While the evolution tutorial is not cleared, the setter does nothing, so the button keeps
    /// whatever state it already has.
    /// </summary>
    public bool IsSelectButton
    {
        set
        {
            if (!TutorialController.IsClear(BRARIVEL.TutorialDefine.MajinEvolution)) return;
            GetScript<UIButton>("Btn_Sentaku").isEnabled = value;
        }
    }

#region イベント
    // 生成
    void Awake()
    {
        // A second instance destroys its own game object, so the first one created stays as
        // SharedInstance.
        if (SharedInstance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        SharedInstance = this;
    }

    // パーツ情報
    public MajinParts SelectParts
    {
        get { return m_selectParts; }
    }

    // 進化パーツ情報
    public MajinParts EvolParts
    {
        // 進化パーツの表示
        get
        {
            return m_selectTreeItem.PartData;
        }
    }

    public bool IsDisp
    {
        get;
        private set;
    }

    // OutAnim終了後
    public void PostEndOutAnim()
    {
        IsDisp = false;
    }
#endregion

#region 生成

    /// <summary>
    /// The order of the close and select callbacks matches their optional default parameters; both
    /// may be omitted.
    /// </summary>
    public void Init( BRARIVEL.DemonData majin, Action<MajinEvolutionTree_View> didTapClose = null, Action<BRARIVEL.DemonPartsData> didTapSelect = null )
    {
        m_baseMajin = majin;
        m_didTapSelect = didTapSelect;
        m_didTapClose = didTapClose;

        int tabCount = 0;
        // Tab labels are taken in order from these five localized strings, one for each qualifying
        // part.
        string[] TabTextList = new[] {
            Localization.Get( "MAJIN_EVOLUTION_LEVEL_01" ),
            Localization.Get( "MAJIN_EVOLUTION_LEVEL_02" ),
            Localization.Get( "MAJIN_EVOLUTION_LEVEL_03" ),
            Localization.Get( "MAJIN_EVOLUTION_LEVEL_04" ),
            Localization.Get( "MAJIN_EVOLUTION_LEVEL_05" )
        };

        // Parts that are null or have no evolution tree get no tab, so tabCount counts only the
        // tabs actually created.
        foreach ( var parts in m_baseMajin.DemonPartsList )
        {
            if ( parts == null )
                continue;
            // 進化系統を持っているか
            if ( !parts.IsEvolutionTree )
                continue;

            var tabItem = InstantiatePrefab( GetScript<UIGrid>( "grid" ).gameObject, "MajinEvolutionTree_TabButton" ).GetComponent<MajinEvolutionTree_TabButton>();
            // Switching tabs clears the current evolution target and disables selection before
            // rebuilding, so a target picked in one part's tree cannot be submitted against
            // another part.
            tabItem.Init( parts, item =>
            {
                m_evolutionDemonParts = null;
                IsSelectButton = false;
                UpdateTree( item.DemonPartsData );
            } );
            tabItem.LabelTabName = TabTextList[tabCount];
            // Only the first tab is marked current and builds its tree during Init; other trees
            // are built when their tab is tapped.
            if ( tabCount == 0 )
            {
                tabItem.IsCurrent = true;
                UpdateTree( parts );
            }
            tabCount++;
        }

        EventDelegate.Add( GetScript<UIButton>( "btn_close" ).onClick, OnTapClose );
        EventDelegate.Add( GetScript<UIButton>( "Btn_Sentaku" ).onClick, DidTapSelect );
        EventDelegate.Add( GetScript<UIButton>( "PGM_details" ).onClick, DidTapDetails );

        IsSelectButton = false;
    }

    /// <summary>
    /// Sets the base part before building, because CreateTreeListItem compares every node against
    /// m_baseDemonParts. If the master data has no root part, the old tree is still cleared and the
    /// monitor is not updated.
    /// </summary>
    private void UpdateTree( BRARIVEL.DemonPartsData data )
    {
        m_baseDemonParts = data;

        // 進化ツリーリストの更新
        ClearChildren( GetScript<Transform>( "PGM_tree_root" ).gameObject );
        var parts = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetRootPartsDataFromCN( m_baseDemonParts.CN );
        if ( parts == null )
            return;

        CreateTreeListItem( parts.CN );
        GetScript<UIScrollView>( "scroll_View" ).ResetPosition();

        UpdateMainMonitor( m_baseDemonParts );
    }

    /// <summary>
    /// Draws a thin connector centred on the midpoint of two points that share a row or a column;
    /// diagonal input gets a position but no size. For example, (60,0)-(180,0) gives a sprite at
    /// (120,0) that is 120 wide and 4 high.
    /// </summary>
    private void CreateTreeLine( int x0, int y0, int x1, int y1 )
    {
        var go = InstantiatePrefab( GetScript<Transform>( "PGM_tree_root" ).gameObject, "MajinEvolutionTree_ListItem_Line" );
        go.transform.localPosition = new Vector3( (x0 + x1) / 2, (y0 + y1) / 2, 0.0f );
        if ( y0 == y1 )
        {
            go.GetComponent<UISprite>().width = Mathf.Abs( x0 - x1 );
            go.GetComponent<UISprite>().height = 4;
        }
        else if ( x0 == x1 )
        {
            go.GetComponent<UISprite>().width = 4;
            go.GetComponent<UISprite>().height = Mathf.Abs( y0 - y1 );
        }
    }

    /// <summary>
    /// Highlighted version of the connector, 24 thick. A vertical segment keeps width as its length
    /// and is rotated 90 degrees, so (120,0)-(120,-170) becomes a 170-wide sprite at (120,-85)
    /// turned upright.
    /// </summary>
    private void CreateTreeLineON( int x0, int y0, int x1, int y1 )
    {
        var go = InstantiatePrefab( GetScript<Transform>( "PGM_tree_root" ).gameObject, "MajinEvolutionTree_ListItem_LineON" );
        go.transform.localPosition = new Vector3( (x0 + x1) / 2, (y0 + y1) / 2, 0.0f );
        if ( y0 == y1 )
        {
            go.GetComponent<UISprite>().width = Mathf.Abs( x0 - x1 );
            go.GetComponent<UISprite>().height = 24;
        }
        else if ( x0 == x1 )
        {
            go.GetComponent<UISprite>().width = Mathf.Abs( y0 - y1 );
            go.GetComponent<UISprite>().height = 24;
            go.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, 90.0f );
        }
    }

    /// <summary>
    /// Recursively lays out the subtree under cn, with the node at (gridX, gridY), children 240 to
    /// the right and each row 170 lower. It returns how many rows the subtree uses below its own
    /// row, and a leaf returns 0. For a node with two leaf children: the first sits at (240,0) and
    /// returns 0; the second raises depthCount to 1 and sits at (240,-170); a vertical line then
    /// joins x=120 from 0 to -170, and the call returns 1.
    /// </summary>
    private int CreateTreeListItem( int cn, int gridX = 0, int gridY = 0 )
    {
        var recipe = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetPartsDataFromCN( cn );

        var item = InstantiatePrefab( GetScript<Transform>( "PGM_tree_root" ).gameObject, "MajinEvolutionTree_ListItem" ).AddComponent<MajinEvolutionTree_ListItem>();
        item.Init( new BRARIVEL.DemonPartsData( cn, 1, 40 ), gridX, gridY, DidTapTreeItem );

        // The loop runs once and serves as a block that can be left early; the first matching rule
        // sets the node's state, and a node that matches none stays selectable.
        while ( true )
        {
            // 現在選択中のパーツか
            if ( m_baseDemonParts.CN == cn )
            {
                item.IsCurrent = true;
                item.IsBadSelect = true;
                break;
            }

            // 基礎パーツも解放されていない
            var parts = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( cn );
            if ( parts == null )
            {
                item.IsBadSelect = true;
                break;
            }

            // 基礎パーツが未所持
            if ( !BRARIVELApp.LibraryData.IsDemonPartsEvolutionRegister( parts.CN ) )
            {
                item.IsUnknown = true;
                break;
            }

            // 基礎パーツが適正ではない
            if ( parts.CN != m_baseDemonParts.CN )
            {
                item.IsBadSelect = true;
                break;
            }

            break;
        }

        int depthCount = 0;
        for ( int i = 0;i < recipe.RECIPE.Length;i++ )
        {
            // 親マジンが進化パーツとして所持している
            bool bAlreadyEvolution = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.IsEvolution( m_baseDemonParts.CN, recipe.RECIPE[i].ADV_PARTS_CN );

            if ( i == 0 )
            {
                CreateTreeLine( gridX + 60, gridY - depthCount * 170, gridX + 180, gridY - depthCount * 170 );
                if ( bAlreadyEvolution )
                {
                    CreateTreeLineON( gridX + 60, gridY - depthCount * 170, gridX + 180, gridY - depthCount * 170 );
                }
            }
            else
            {
                // Each child after the first moves down one row before being placed. Adding the
                // child's returned depth then pushes the next sibling below that child's whole
                // subtree.
                depthCount++;
                CreateTreeLine( gridX + 120, gridY - depthCount * 170, gridX + 180, gridY - depthCount * 170 );
                if ( bAlreadyEvolution )
                {
                    CreateTreeLineON( gridX + 120, gridY - depthCount * 170, gridX + 180, gridY - depthCount * 170 );
                    // Highlights the vertical trunk from the parent's row down to this child's
                    // row, along with the branch.
                    CreateTreeLineON( gridX + 120, gridY, gridX + 120, gridY - depthCount * 170 );
                }
            }

            depthCount += CreateTreeListItem( recipe.RECIPE[i].ADV_PARTS_CN, gridX + 240, gridY - depthCount * 170 );
        }

        // The plain vertical trunk is drawn only when the node has children below its own row.
        if ( depthCount > 0 )
        {
            CreateTreeLine( gridX + 120, gridY, gridX + 120, gridY - depthCount * 170 );
        }

        return depthCount;
    }
#endregion

#region 削除
    // アウトアニメ
    public void PlayOutAnim()
    {
        m_animeInOut.ResetTweenReverse();
    }

    // 閉じる
    private void OnTapClose()
    {
        // The callback runs before Destroy, so it receives a view that still exists.
        if ( m_didTapClose != null )
        {
            m_didTapClose( this );
        }
        Destroy( gameObject );
    }
#endregion

#region ボタンイベント
    // 進化ツリー内 item　TAP
    private void DidTapTreeItem( MajinEvolutionTree_ListItem item )
    {
        m_evolutionDemonParts = item.DemonPartsData;
        UpdateMainMonitor( m_evolutionDemonParts );
        UpdateMaterialList( m_evolutionDemonParts );

        var priceData = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN( m_evolutionDemonParts.EvolvePriceCN );
        if ( priceData == null )
        {
            IsSelectButton = false;
            return;
        }

        if ( item.IsUnknown )
        {
            // 選択不可
            IsSelectButton = false;
        }
        else if ( item.IsBadSelect )
        {
            // 選択不可
            IsSelectButton = false;
        }
        else if ( !IsMaterialComplete( m_evolutionDemonParts ) )
        {
            // 進化素材不足
            IsSelectButton = false;
        }
        else
        {
            // だいきん不足
            if ( m_evolutionDemonParts.EvolvePriceYen > BRARIVELApp.InventoryData.Yen )
            {
                IsSelectButton = false;
            }
            else
            {
                IsSelectButton = true;
            }
        }

        // ???
        GetScript<Transform>( "PGM_unknown" ).gameObject.SetActive( item.IsUnknown );

        TutorialController.UpdatePoint( "MAJIN_EVOLUTION_TAP_TREE_ICON" );
    }

    /// <summary>
    /// Shows either the scroll view and info panel or the NoData panel, never both.
    /// </summary>
    private void SetActiveData( bool bFlag )
    {
        GetScript<Transform>( "scroll_View" ).gameObject.SetActive( bFlag );
        GetScript<Transform>( "info_panel" ).gameObject.SetActive( bFlag );
        GetScript<Transform>( "NoData" ).gameObject.SetActive( !bFlag );
    }

    /// <summary>
    /// Previews the demon with part data.CN swapped in. It works on a clone, so m_baseMajin keeps
    /// the base values used for every comparison below. It also records the part for the details
    /// button.
    /// </summary>
    public void UpdateMainMonitor( BRARIVEL.DemonPartsData data )
    {
        m_pickupDemonParts = data;
        var majin = m_baseMajin.Clone();
        majin.UpdateParts( data.CN );
        majin.UpdateParam();

        // パーツアイコン画像
        AssetBundleManager.GetAsset( data.AssetIconPath + data.AssetModelName, ( UnityEngine.Object asset,bool isError ) =>
        {
            if ( this == null )
                return;
            if ( isError )
                return;
            var texture = ( asset as GameObject ).GetComponent<UITexture>();
            GetScript<UITexture>( "PGM_parts_icon" ).mainTexture = texture.mainTexture;
        }, true );

        // 部位名
        GetScript<UILabel>( "PGM_parts_name" ).text = data.PartsName;

        // ダイアグラム
        GetScript<DiagramGenerater>( "PGM_diagram_00" ).ClearParam();
        // Diagram 00 shows the base demon and diagram 01 the preview, so the two can be compared.
        GetScript<DiagramGenerater>( "PGM_diagram_00" ).SetParam( m_baseMajin.DiagramParam );
        GetScript<DiagramGenerater>( "PGM_diagram_01" ).ClearParam();
        GetScript<DiagramGenerater>( "PGM_diagram_01" ).SetParam( majin.DiagramParam );

        // 成仏時攻撃力
        GetScript<UILabel>( "PGM_aim" ).text = majin.Aim.ToString();

        // 成仏時範囲
        GetScript<UILabel>( "PGM_aim_text" ).text = majin.AimText;

        // カウンター
        GetScript<UILabel>( "PGM_counter" ).text = majin.CounterText;
        
#region スキル
        RemoveItems<Majin_ListItem_SkillName>();

        // スキル名
        foreach ( var demonSkill in majin.DemonSkillList )
        {
            var go = InstantiatePrefab( GetScript<UIGrid>( "PGM_grid_skill_name" ).gameObject, "Majin_ListItem_SkillName" );
            var item = go.GetComponent<Majin_ListItem_SkillName>();
            item.Init( demonSkill, item2 =>
            {
                PopupManager.Create<PopupSkill>( "Popupskill" ).Init( item2.DemonSkillData, () =>
                {
                } );
            } );
        }

        // 並び替え
        GetScript<UIGrid>( "PGM_grid_skill_name" ).repositionNow = true;

#endregion
        
#region 攻撃範囲

        ClearChildren( GetScript<Transform>( "PGM_attack_range_root" ).gameObject );

        // 攻撃範囲
        foreach ( var item in majin.AttackRange )
        {
            var item2 = InstantiatePrefab( GetScript<Transform>( "PGM_attack_range_root" ).gameObject, "MajinData_ListItem_AttackArea" );
            // Each attack-range cell is placed on a 24-unit grid, with rows going downward.
            item2.transform.localPosition = new Vector3( item.column*24, -item.row*24, 0.0f );
        }

        // The arrow marks an attack-range shape that differs from the current base part's.
        GetScript<UISprite>( "PGM_attack_range_up" ).gameObject.SetActive( data.MstData.ATK_RANGE_PATH != m_baseDemonParts.MstData.ATK_RANGE_PATH );


#endregion

        SetStatusParam( "PGM_status_hp", m_baseMajin.HP, majin.HP );
        SetStatusParam( "PGM_status_imm", m_baseMajin.Immunity, majin.Immunity );
        SetStatusParam( "PGM_status_def", m_baseMajin.Armor, majin.Armor );
        SetStatusParam( "PGM_status_mov", m_baseMajin.MoveRange, majin.MoveRange );
        SetStatusParam( "PGM_status_atk", m_baseMajin.Power, majin.Power );
        SetStatusParam( "PGM_status_agi", m_baseMajin.Speed, majin.Speed );

        SetDifferenceParam( "PGM_hp_up", m_baseMajin.HP, majin.HP );
        SetDifferenceParam( "PGM_imm_up", m_baseMajin.Immunity, majin.Immunity );
        SetDifferenceParam( "PGM_def_up", m_baseMajin.Armor, majin.Armor );
        SetDifferenceParam( "PGM_mov_up", m_baseMajin.MoveRange, majin.MoveRange );
        SetDifferenceParam( "PGM_atk_up", m_baseMajin.Power, majin.Power );
        SetDifferenceParam( "PGM_agi_up", m_baseMajin.Speed, majin.Speed );
        SetDifferenceParam( "PGM_aim_up", m_baseMajin.Aim, majin.Aim );
        SetDifferenceParam( "PGM_counter_up", m_baseMajin.Counter, majin.Counter );
        // Only element indices 1 to 5 are compared; index 0 is not read here.
        SetDifferenceParam( "PGM_elements_01_up", m_baseMajin.ElementsList[1], majin.ElementsList[1] );
        SetDifferenceParam( "PGM_elements_02_up", m_baseMajin.ElementsList[2], majin.ElementsList[2] );
        SetDifferenceParam( "PGM_elements_03_up", m_baseMajin.ElementsList[3], majin.ElementsList[3] );
        SetDifferenceParam( "PGM_elements_04_up", m_baseMajin.ElementsList[4], majin.ElementsList[4] );
        SetDifferenceParam( "PGM_elements_05_up", m_baseMajin.ElementsList[5], majin.ElementsList[5] );

        SetElementsParam( "Lab_01_Moku", majin.ElementsList[1] );
        SetElementsParam( "Lab_02_Ka", majin.ElementsList[2] );
        SetElementsParam( "Lab_03_Do", majin.ElementsList[3] );
        SetElementsParam( "Lab_04_Kin", majin.ElementsList[4] );
        SetElementsParam( "Lab_05_Sui", majin.ElementsList[5] );

        GetScript<Transform>( "00_none" ).gameObject.SetActive( majin.Elements == (int)BRARIVEL.SkillDefine.eElements_Kind.ALL_NULL );

        // 基本料金
        GetScript<UILabel>( "PGM_money" ).text = BRARIVELApp.InventoryData.YenText;
        // パーツ進化料金
        var price = data.EvolvePriceYen;
        GetScript<UILabel>( "PGM_price" ).text = price.ToString();
        // 所持金が足りない場合
        if ( price > BRARIVELApp.InventoryData.Yen )
        {
            GetScript<UILabel>( "PGM_price" ).color = new Color( 1.0f, 0.0f, 0.0f, 1.0f );
        }
        else
        {
            GetScript<UILabel>( "PGM_price" ).color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
        }

        // 現在表示中のパーツを更新
        foreach ( var item in transform.GetComponentsInChildren<MajinEvolutionTree_ListItem>() )
        {
            item.IsPickup = (item.DemonPartsData.CN == data.CN);
        }
    }

    /// <summary>
    /// The label shows the base value. The "_up" marker appears on any change, and a full-width
    /// signed delta appears in the "-" or "+" label. For example, base 100 and preview 120 shows
    /// 100 and "(＋20)", with the "-" label hidden.
    /// </summary>
    private void SetStatusParam( string name, int param0, int param1 )
    {
        GetScript<UILabel>( name ).text = param0.ToString();
        GetScript<Transform>( name + "_up" ).gameObject.SetActive( param0 != param1 );
        GetScript<Transform>( name + "-" ).gameObject.SetActive( param0 > param1 );
        if ( param0 > param1 )
        {
            GetScript<UILabel>( name + "-" ).text = string.Format( "(－{0})", (param0 - param1).ToString() );
        }
        GetScript<Transform>( name + "+" ).gameObject.SetActive( param1 > param0 );
        if ( param1 > param0 )
        {
            GetScript<UILabel>( name + "+" ).text = string.Format( "(＋{0})", (param1 - param0).ToString() );
        }
    }

    private void SetDifferenceParam( string name, int param0, int param1 )
    {
        GetScript<Transform>( name ).gameObject.SetActive( param0 != param1 );
    }

    /// <summary>
    /// Shows at most one of three tier sprites: above 200 the third, above 100 the second, above 0
    /// the first. A value of 0 or less shows none. For example, 200 shows tier 02 and 100 shows
    /// tier 01.
    /// </summary>
    private void SetElementsParam( string label, int param )
    {
        GetScript<UILabel>( label ).text = param.ToString();
        GetScript<UISprite>( label + "_set/01" ).gameObject.SetActive( false );
        GetScript<UISprite>( label + "_set/02" ).gameObject.SetActive( false );
        GetScript<UISprite>( label + "_set/03" ).gameObject.SetActive( false );
        if ( param > 200 )
        {
            GetScript<UISprite>( label + "_set/03" ).gameObject.SetActive( true );
            return;
        }
        if ( param > 100 )
        {
            GetScript<UISprite>( label + "_set/02" ).gameObject.SetActive( true );
            return;
        }
        if ( param > 0 )
        {
            GetScript<UISprite>( label + "_set/01" ).gameObject.SetActive( true );
            return;
        }
    }

    // パーツ素材の更新
    public void UpdateMaterialList( BRARIVEL.DemonPartsData data )
    {
        RemoveItems<MajinEvolutionTree_ListItem_Material>();

        var parts = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( data.CN );
        if ( parts == null )
            return;

        var recipe = Array.Find( parts.RECIPE, new Predicate<BRARIVEL.Net.Master.MstDemon.Recipe>( i =>
        {
            return i.ADV_PARTS_CN == data.CN;
        } ) );

        if ( recipe == null )
            return;

        foreach ( var data2 in recipe.NEED )
        {
            // 所持数
            var count = GetMaterialStockCount( data2.PARTS_CN );
            // 必須数
            var maxcount = data2.PARTS_COUNT;
            for ( int i = 1;i <= maxcount;i++ )
            {
                var item = InstantiatePrefab( GetScript<UIGrid>( "table" ).gameObject, "MajinEvolutionTree_ListItem_Material" ).GetComponent<MajinEvolutionTree_ListItem_Material>();
                item.Init( new BRARIVEL.DemonPartsData( data2.PARTS_CN, 1, 40 ), item2 =>
                {
                } );
                if ( count < i )
                {
                    item.IsNoting = true;
                }
            }
        }

        GetScript<UIGrid>( "table" ).repositionNow = true;
    }

    /// <summary>
    /// Counts candidates that match the target part's family, rarity and category, not its exact
    /// CN.
    /// </summary>
    private int GetMaterialStockCount( int cn )
    {
        var majinPartsData = new BRARIVEL.DemonPartsData( cn, 1, 40 );
        var family = majinPartsData.Family;
        var rarity = majinPartsData.Rarity;
        var caragory = majinPartsData.Category;
        int result = 0;

        // マジンが素材になる？
        foreach ( var item in BRARIVELApp.InventoryData.DemonList )
        {
            // 選択中のマジンと同じか
            if ( item.ID == m_baseMajin.ID )
                continue;
            // 倉庫されているか
            if ( item.Custody )
                continue;
            // デッキに入っているか
            if ( BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(item ) )
                continue;

            foreach ( var item2 in item.DemonPartsList )
            {
                if ( item2 == null )
                    continue;

                // 種族が違う
                if ( item2.Family != family )
                    continue;

                // レアリティ違う
                if ( item2.Rarity != rarity )
                    continue;

                // カテゴリー違う
                if ( item2.Category != caragory )
                    continue;

                // 見つかった
                result++;
                break;
            }
        }

        // パーツが素材になる？
        foreach ( var item in BRARIVELApp.InventoryData.DemonPartsList )
        {
            // 種族が違う
            if ( item.Family != family )
                continue;

            // レアリティ違う
            if ( item.Rarity != rarity )
                continue;

            // カテゴリー違う
            if ( item.Category != caragory )
                continue;

            // 見つかりました
            result++;
        }

        return result;
    }

    /// <summary>
    /// Checks each need on its own against the full stock count, and fails as soon as any need is
    /// short. A missing base part or recipe also counts as incomplete.
    /// </summary>
    private bool IsMaterialComplete( BRARIVEL.DemonPartsData data )
    {
        var parts = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( data.CN );
        if ( parts == null )
            return false;

        var recipe = Array.Find( parts.RECIPE, new Predicate<BRARIVEL.Net.Master.MstDemon.Recipe>( i =>
        {
            return i.ADV_PARTS_CN == data.CN;
        } ) );

        if ( recipe == null )
            return false;

        foreach ( var parts2 in recipe.NEED )
        {
            if ( GetMaterialStockCount( parts2.PARTS_CN ) < parts2.PARTS_COUNT )
                return false;
        }

        return true;
    }

    // 情報を閉じた
    private void OnDidTapCloseInfo()
    {
        if ( m_selectTreeItem != null )
        {
            m_selectTreeItem.ChangeToggleButton();
        }
    }

    private void OnDidTapEvol( MajinEvol_InfoView infoView )
    {
        if ( m_selectTreeItem == null || m_selectTreeItem.PartData == null )
        {
            return;
        }
    }

    /// <summary>
    /// Collects needed entries that are not filled by a demon. MaterialMajinList collects the
    /// entries that are, so the two lists split the same children.
    /// </summary>
    public List<int> MaterialItemList()
    {
        var result = new List<int>();
        foreach ( var item in transform.GetComponentsInChildren<MajinEvol_NeedParts>() )
        {
            if ( item.MaterialMajin != null )
                continue;
            result.Add( item.ItemInfo.item_template_id );
        }
        return result;
    }

    public List<Majin> MaterialMajinList()
    {
        List<Majin> result = new List<Majin>();
        foreach ( var item in transform.GetComponentsInChildren<MajinEvol_NeedParts>() )
        {
            if ( item.MaterialMajin == null )
                continue;
            result.Add( item.MaterialMajin );
        }
        return result;
    }

    // 素材合成
    private void DidTapSelect()
    {
        var popup = InstantiatePrefab( gameObject, "MajinEvolutionTree_Popup_MaterialSelect" ).GetComponent<MajinEvolutionTree_Popup_MaterialSelect>();
        popup.Init( list =>
        {
            var req = new BRARIVEL.Net.ReqInventoryEvolveDemonParts();
            req.DEMON_ID = m_baseMajin.ID;
            // The category comes from the base part, and the target CN from the tree node the user
            // selected.
            req.CATEGORY = m_baseDemonParts.Category;
            req.ADV_PARTS_CN = m_evolutionDemonParts.CN;
            List<long> list2 = new List<long>();
            List<long> list3 = new List<long>();
            foreach ( var item in list )
            {
                if ( item.IsDemonData )
                {
                    list2.Add(item.DemonData.ID );
                }
                else if ( item.IsDemonPartsData )
                {
                    list3.Add( item.DemonPartsData.ID );
                }
            }
            req.DEMON_LIST = list2.ToArray();
            req.PARTS_LIST = list3.ToArray();

            req.OnFinishEvent += bError =>
            {
                if ( bError )
                    return;

                if ( m_didTapSelect != null )
                {
                    m_didTapSelect( m_evolutionDemonParts );
                }
                Destroy( gameObject );
            };

            BRARIVEL.Net.NetworkManager.ConnectBy( req );
        } );

        // マジンのパーツと素材パーツ
        foreach ( var item in BRARIVELApp.InventoryData.DemonPartsList )
        {
            popup.AddListOwn(item );
        }
        foreach ( var item in BRARIVELApp.InventoryData.DemonList )
        {
            // 選択しているマジンとは違う時
            if ( item.ID != m_baseMajin.ID )
            {
                popup.AddListOwn( item );
            }
        }


        // 素材パーツ
        var basePartsData = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetBasePartsDataFromCN( m_evolutionDemonParts.CN );
        // 必要パーツ

        foreach ( var recipe in basePartsData.RECIPE )
        {
            if ( recipe.ADV_PARTS_CN != m_evolutionDemonParts.CN )
                continue;

            // Adds one required slot for each unit, so a need of PARTS_COUNT 2 adds the same CN
            // twice.
            foreach ( var need in recipe.NEED )
            {
                for ( int i = 0;i < need.PARTS_COUNT;i++ )
                {
                    popup.AddListUse( need.PARTS_CN );
                }
            }
        }

        TutorialController.UpdatePoint( "MAJIN_EVOLUTION_TAP_MATERIAL_SELECT" );
    }

    // パーツ詳細
    private void DidTapDetails()
    {
        // Nothing happens until UpdateMainMonitor has previewed some part.
        if ( m_pickupDemonParts == null )
            return;

        MajinDetails_Screen.Open( m_pickupDemonParts, null );
    }
#endregion
}
