/*
 * A sell confirmation popup. One of Init, SetForWeapon or SetForItem sets the callbacks, the money
 * labels and the texts. Callers queue entries with AddMaterial and then call UpdateList, which
 * creates icons, picks the frame by entry count and builds warning text. Yes and No each run their
 * callback and then destroy the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MajinSell_Confirmation_Popup : UIBase
{
	private System.Action		m_didTapYes	= null;
	private System.Action		m_didTapNo	= null;
	private List<object>		m_list		= null;

	private void Awake()
	{
		// m_list is created in Awake, so AddMaterial works only after the component has awoken.
		m_list = new List<object>();
	}

	//! 初期化
	public void Init(int money0, int money1, System.Action didTapYes, System.Action didTapNo)
	{
		m_didTapYes	= didTapYes;
		m_didTapNo	= didTapNo;

		// Lab_04 is hidden in the money variant. The weapon and item variants show it depending on
		// rFlag.
		GetScript<UILabel>( "Lab_04" ).gameObject.SetActive( false );

		EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, 		DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("btn_no").onClick,	DidTapNo);

		GetScript<UILabel>( "score2" ).text = money0.ToString( );
		GetScript<UILabel>( "score1" ).text = money1.ToString( );
	}

	//! 合成済み武器専用
	public void SetForWeapon(System.Action didTapYes, System.Action didTapNo, bool rFlag)
	{
		m_didTapYes	= didTapYes;
		m_didTapNo	= didTapNo;

		EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, 		DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("btn_no").onClick,	DidTapNo);

		GetScript<UILabel>( "score2" ).text = string.Empty;
		GetScript<UILabel>( "score1" ).text = string.Empty;

		GetScript<UILabel>( "Lab_03" ).gameObject.SetActive( false );

		GetScript<UILabel>( "Lab_01" ).text = Localization.Get( "POPUP_WEAPON_SELL" );
		GetScript<UILabel>( "Lab_04" ).gameObject.SetActive( rFlag );
		GetScript<UILabel>( "Lab_04" ).text = Localization.Get( "POPUP_WEAPON_CONTAIN" );
	}

	//! アイテム専用
	public void SetForItem(System.Action didTapYes, System.Action didTapNo, bool rFlag)
	{
		m_didTapYes	= didTapYes;
		m_didTapNo	= didTapNo;

		EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, 		DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("btn_no").onClick,	DidTapNo);

		GetScript<UILabel>( "score2" ).text = string.Empty;
		GetScript<UILabel>( "score1" ).text = string.Empty;

		GetScript<UILabel>( "Lab_03" ).gameObject.SetActive( false );

		GetScript<UILabel>( "Lab_01" ).text = Localization.Get( "POPUP_ITEM_SELL" );
		GetScript<UILabel>( "Lab_04" ).gameObject.SetActive( rFlag );
		GetScript<UILabel>( "Lab_04" ).text = Localization.Get( "POPUP_ITEM_CONTAIN" );
	}

	public void AddMaterial( System.Object data )
	{
		m_list.Add( data );
	}

	public void UpdateList()
	{
		// sheetCnt counts only the four recognised types; other entries are skipped without an
		// icon.
		int sheetCnt = 0;
		// Bit 0 means rarity of at least 300, bit 1 evolved, bit 2 limit broken, bit 3 level above
		// 1, and bit 12 that a demon or demon part is included. For example, one demon with rarity
		// 300 at level 5 sets bits 0, 3 and 12.
		int warningFlags = 0;
		foreach( object data in m_list )
		{
			if( data.GetType() == typeof( BRARIVEL.DemonData ) )
			{
				BRARIVEL.DemonData lData = data as BRARIVEL.DemonData;
				CommonIcon.CreateIcon( GetScript<UIGrid>( "Grid" ).gameObject.transform, lData );

				if( lData.Rarity >= 300 )
				{
					warningFlags |=	1 <<	0;
				}
				if( lData.IsEvolution )
				{
					warningFlags |=	1 <<	1;
				}
				if( lData.IsLimitBreak )
				{
					warningFlags |=	1 <<	2;
				}
				if( lData.Level > 1 )
				{
					warningFlags |=	1 <<	3;
				}
				warningFlags |= 1 << 12;
			}
			else if( data.GetType() == typeof( BRARIVEL.DemonPartsData ) )
			{
				BRARIVEL.DemonPartsData lData = data as BRARIVEL.DemonPartsData;
				CommonIcon.CreateIcon( GetScript<UIGrid>( "Grid" ).gameObject.transform, lData );

				if( lData.Rarity >= 300 )
				{
					warningFlags |=	1 <<	0;
				}
				warningFlags |= 1 << 12;
			}
			else if( data.GetType() == typeof( BRARIVEL.WeaponData ) )
			{
				CommonIcon.CreateIcon( GetScript<UIGrid>( "Grid" ).gameObject.transform, data );
			}
			else if( data.GetType() == typeof( ShopItemDataSell ) )
			{
				CommonIcon.CreateIcon( GetScript<UIGrid>( "Grid" ).gameObject.transform, data );
			}
			else
			{
				continue;
			}
			sheetCnt ++;
		}

		GetScript<UIGrid>( "Grid" ).repositionNow = true;

		// With five or fewer icons the first frame is shown; with six or more the second.
		GetScript<UISprite>( "common_waku2_01" ).gameObject.SetActive( sheetCnt <= 5 );
		GetScript<UISprite>( "common_waku2_02" ).gameObject.SetActive( sheetCnt > 5 );

		if( warningFlags != 0 )
		{
			string text = string.Empty;
			// Messages are added in the order rarity, level, limit break, evolution, whatever
			// order the bits were set in, and each line ends with a newline.
			if( ( warningFlags & ( 1 << 0 ) ) != 0 )
			{
				text += Localization.Get( "MAJIN_WARNING_RARITY_R" ) + "\n";
			}
			if( ( warningFlags & ( 1 << 3 ) ) != 0 )
			{
				text += Localization.Get( "MAJIN_WARNING_LEVEL" ) + "\n";
			}
			if( ( warningFlags & ( 1 << 2 ) ) != 0 )
			{
				text += Localization.Get( "MAJIN_WARNING_LIMITBREAK" ) + "\n";
			}
			if( ( warningFlags & ( 1 << 1 ) ) != 0 )
			{
				text += Localization.Get( "MAJIN_WARNING_EVOLUTION" ) + "\n";
			}
			// Bit 12 only turns on Lab_00 with the sell warning; it adds nothing to the Lab_03
			// text.
			if( ( warningFlags & ( 1 << 12 ) ) != 0 )
			{
				GetScript<UILabel>( "Lab_00" ).gameObject.SetActive( true );
				GetScript<UILabel>( "Lab_00" ).text = Localization.Get( "MAJIN_WARNING_SELL" );
			}

			// When only bit 12 is set, Lab_03 is shown with empty text.
			GetScript<UILabel>( "Lab_03" ).gameObject.SetActive( true );
			GetScript<UILabel>( "Lab_03" ).text =  text;
		}
	}

	public void ShowWarningLabel(string text)
	{
		GetScript<UILabel>( "Lab_03" ).gameObject.SetActive( true );
		GetScript<UILabel>( "Lab_03" ).text = text;
	}

	//! 交換
	private void DidTapYes()
	{
		// The tutorial point is updated before the callback and before the popup is destroyed.
		TutorialController.UpdatePoint("POPUP_TAP");

		if(m_didTapYes != null)
		{
			m_didTapYes();
		}

		Destroy(gameObject);
	}

	//! キャンセル
	private void DidTapNo()
	{
		if( m_didTapNo != null )
		{
			m_didTapNo();
		}

		Destroy( gameObject );
	}
}
