/*
 * Shows up to five drop-bonus rows for one demon, read from the cached ACTV response by its CN.
 * Rows without data are blanked, and entries past the fifth are not shown. The close button plays
 * a sound, runs the optional callback and destroys the popup.
 */
using UnityEngine;
using System;

using BRARIVEL;

public class PopupEventAbilityDetails : UIBase {

	Action m_didTapOk;
	DemonData m_data;

	public void Init ( DemonData data,  Action didTapOk = null ) {

		m_data = data;
		m_didTapOk = didTapOk;

		GetScript<UILabel>( "PGM_title" ).text = Localization.Get( "EVENT_POPUP_TITLE" );
		GetScript<UILabel>( "PGM_info" ).text = Localization.Get( "EVENT_POPUP_INFO" );

		// ドロップボーナス表示
		BRARIVEL.Net.ResActv.DropBonus[] dropData = BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.GetDropBonusData( m_data.CN );

		for ( int i = 0; i < 5; i ++ ) 
		{

			BRARIVEL.Net.ResActv.DropBonus bonus = ( dropData.Length > i ) ? dropData[ i ] : null;

			// データが空ならブランク
			if ( bonus == null )
			{
				GetScript<UILabel>( "PGM_name" + i.ToString( "d2" ) ).text = string.Empty;
				GetScript<UILabel>( "PGM_count" + i.ToString( "d2" ) ).text = string.Empty;
			}
			else
			{
				// アイテムクラス作成
				BRARIVEL.ItemData ItemClass = new ItemData( bonus.ITEM_CN, 1 );
				// 覚醒済みなら覚醒時の上昇値、そうでなければ通常値を取得
				int num = ( m_data.IsLimitBreak ) ? bonus.DROP_ADD_EXT : bonus.DROP_ADD;

				GetScript<UILabel>( "PGM_name" + i.ToString( "d2" ) ).text = ItemClass.Name;
				GetScript<UILabel>( "PGM_count" + i.ToString( "d2" ) ).text = string.Format( Localization.Get( "EVENT_POPUP_COUNT" ), num.ToString() );
			}
		}
			
		EventDelegate.Add( GetScript<UIButton>( "PGM_close" ).onClick, this.DidTapOK );


	}

	void DidTapOK() 
	{
		Sound_Manager.SE.PlaySE( ESEKind.eSYSTEM_CLOSE );
		if ( m_didTapOk != null ) m_didTapOk();
		Destroy( gameObject );
	}


}
