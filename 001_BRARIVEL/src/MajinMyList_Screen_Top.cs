/*
 * Owned-majin list screen built on Majin_Screen_Base. Init sets up, in order, the capsule, a main
 * monitor titled for this list with prices hidden, the parts monitor, the majin list, and a parts
 * list view, and then wires the back button. Tapping a majin makes it the base majin and switches
 * the monitor to details.
 */
using UnityEngine;
using BRARIVEL;

/// <summary>
/// マジン所持リスト画面トップ
/// </summary>
public class MajinMyList_Screen_Top : Majin_Screen_Base
{
	/// <summary>MajinMyList_View_PartsList</summary>
	private MajinMyList_View_PartsList m_partsList;
    
    /// <summary>マジン所持の初期化</summary>
    public void Init()
	{
		// カプセルの追加
		InitCapsule();

		// マジンのモニターの作成
		InitMainMonitor( Localization.Get("MAJIN_MYLIST_TITLE") );
		m_mainMonitor.LabelTips = Localization.Get("MAJIN_MYLIST_TIPS00");
		m_mainMonitor.IsPriceDisp = false;
		
		// マジンパーツのモニターの作成
		InitPartsMonitor();

		// マジンリストの作成
		InitMajinList( this.DidTapItemMajin, null );

		// マジンパーツリスト
		m_partsList = InstantiatePrefab( gameObject, "MajinMyList_View_PartsList" ).GetComponent<MajinMyList_View_PartsList>();
		m_partsList.Init();
		
		// ボタンイベントの追加
		EventDelegate.Add( GetScript<UIButton>("Btn_back").onClick, this.DidTapBack );
    }
	
	/// <summary>戻るボタンがタップされた</summary>
	private void DidTapBack()
	{
		// The back button returns with ChangeBack rather than changing to a fixed scene ID.
		Scenes.ChangeBack();
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	
	/// <summary>マジンがタップされた</summary>
	/// <param name="item">マジンデータ</param>
	private void DidTapItemMajin( Majin_ListItem_Majin item )
	{
		// Tapping the majin that is already the base returns early, so SelectBaseMajin and the
		// details switch are not repeated.
		if( m_baseMajin == item.MajinData )
		{
			return;
		}
		
		SelectBaseMajin( item.MajinData, true );
		m_mainMonitor.IsDetails = true;
	}
}
