/*
 * Hub popup whose buttons open the My Majin list, the Majin dictionary, the weapon list, the
 * weapon dictionary or the glossary screen, each then destroying the popup. Only the back button
 * runs the didTapEnd callback. Init also shows the count of new glossary terms as a badge.
 */
using UnityEngine;
using System;
using System.Collections;

public class PopupDictionary : UIBase 
{
	Action m_didTapEnd;

	public void Init( Action didTapEnd )
	{
		m_didTapEnd = didTapEnd;

		//閉じるボタン
		EventDelegate.Add( GetScript<UIButton>( "Btn_back" ).onClick, this.DidTapEnd );
		EventDelegate.Add( GetScript<UIButton>( "Btn_MyMajin" ).onClick, this.DidTapMajinList );
		EventDelegate.Add( GetScript<UIButton>( "Btn_MajinDictionary" ).onClick, this.DidTapMajinDictionary );
		EventDelegate.Add( GetScript<UIButton>( "Btn_MyWeapon" ).onClick, this.DidTapWeaponList );
		EventDelegate.Add( GetScript<UIButton>( "Btn_WeaponDictionary" ).onClick, this.DidTapWeaponDictionary );
		EventDelegate.Add( GetScript<UIButton>( "Btn_Glossary" ).onClick, this.DidTapGlossary );

		int num = GlossaryData.GetNewTermNumber();
		// The badge is hidden at zero. A count of 100 or more shows +99, while 99 still shows 99.
		GetScript<Transform>( "new_icon" ).gameObject.SetActive( num > 0 );
		GetScript<UILabel>( "Lab_num_bottun_jihen" ).text = num >= 100 ? "+99" : num.ToString();
	}
	
	/// <summary>
	/// Coroutine that keeps 05/new_icon hidden before the anime animation, on every frame while it
	/// plays, and after it ends.
	/// </summary>
	IEnumerator Step1()
	{
		GetScript<Transform>( "05/new_icon" ).gameObject.SetActive( false );
		while ( GetScript<Animation>( "anime" ).isPlaying )
		{
			GetScript<Transform>( "05/new_icon" ).gameObject.SetActive( false );
			yield return null;
		}
		GetScript<Transform>( "05/new_icon" ).gameObject.SetActive( false );
	}


	/// <summary>
	/// ポップアップクローズ
	/// </summary>
	private void PopupClose()
	{
		GameObject.Destroy( gameObject );
	}


	/// <summary>
	/// 「マイ魔神」ボタン
	/// </summary>
	private void DidTapMajinList()
	{
		Scenes.Change( ESceneID.eMAJIN_MYLIST );
		PopupClose();
	}


	/// <summary>
	/// 「魔神図鑑」ボタン
	/// </summary>
	private void DidTapMajinDictionary()
	{
		Scenes.Change( ESceneID.eMAJIN_DICTIONARY );
		PopupClose();
	}


	/// <summary>
	/// 「マイ妖器」ボタン
	/// </summary>
	private void DidTapWeaponList()
	{
		Weapon_Scene.GoList();
		PopupClose();
	}


	/// <summary>
	/// 「妖器図鑑」ボタン
	/// </summary>
	private void DidTapWeaponDictionary()
	{
		Weapon_Scene.GoDictionary();
		PopupClose();
	}


	/// <summary>
	/// 「大辞典」ボタン
	/// </summary>
	private void DidTapGlossary()
	{
		// The glossary screen is loaded from Resources and initialized before this popup is
		// destroyed.
		GameObject glossaryPopup = Instantiate( Resources.Load( "Common/Glossary_Screen" ) ) as GameObject;
		glossaryPopup.GetComponent< Glossary_Screen >().Init();

		PopupClose();
	}


	/// <summary>
	/// 「戻る」ボタン
	/// </summary>
	private void DidTapEnd()
	{
		if ( m_didTapEnd != null ) m_didTapEnd();
		PopupClose();
	}
}
