/*
 * Keeps a static lock flag for each home button and applies it to the screen's buttons. Setters
 * mark bUpdate, and Update applies the change on the next frame.
 */
using System;

/// <summary>
/// チュートリアル:ホームのボタンフラグ管理クラス
/// </summary>
public class TutorialHomeUnlockManager : UIBase
{
	// ボタン定義
	public enum HomeButton
	{
		/// <summary>
		/// Each enum value indexes bLockFlag, so the order of members is the array layout.
		/// </summary>
		Shop,
		Mail,
		Majin,
		Gacha,
		Weapon,
		Deckedit,
		Multiplay,
		Tokumu,
		Jihen,
		Dictionary,
	}		

	/// <summary>
	/// 変更されたらUpdateやる更新フラグ
	/// </summary>
	/// <value><c>true</c> if is update; otherwise, <c>false</c>.</value>
	public static bool IsUpdate { get { return bUpdate; } set { bUpdate = value; } }
	/// <summary>
	/// Shared across all instances. UpdateButton clears it, so one instance applying the flags
	/// resets it for the others.
	/// </summary>
	private static bool bUpdate;

	private void Start()
	{
		UpdateButton();
	}

	private void UpdateButton()
	{
		bUpdate = false;
		// A button is enabled when its flag is false. Every flag starts false, so every button is
		// unlocked until something locks it.
		GetScript<UIButton>("Btn_01").isEnabled = IsUnlock(HomeButton.Weapon);
		GetScript<UIButton>("Btn_02").isEnabled = IsUnlock(HomeButton.Shop);
		GetScript<UIButton>("Btn_03").isEnabled = IsUnlock(HomeButton.Gacha);
		GetScript<UIButton>("Btn_04").isEnabled = IsUnlock(HomeButton.Multiplay);
		GetScript<UIButton>("Btn_05").isEnabled = IsUnlock(HomeButton.Deckedit);
		GetScript<UIButton>("Btn_06").isEnabled = IsUnlock(HomeButton.Majin);
		GetScript<UIButton>("btn_04_mail").isEnabled = IsUnlock(HomeButton.Mail);
		GetScript<UIButton>("btn_jihen").isEnabled = IsUnlock(HomeButton.Jihen);
		GetScript<UIButton>("btn_tokumu").isEnabled = IsUnlock(HomeButton.Tokumu);
		GetScript<UIButton>("CommonDictionary_Button").isEnabled = IsUnlock(HomeButton.Dictionary);

		//	バトル後のホーム帰還時にスピン効果がなくなる対策
		GetScript<UIButton>("btn_04_mail").gameObject.SetActive(false);
		GetScript<UIButton>("btn_04_mail").gameObject.SetActive(true);
	}

	/// <summary>
	/// ボタンフラグ
	/// </summary>
	private static bool[] bLockFlag;

	/// <summary>
	/// アンロック済み？
	/// </summary>
	/// <returns><c>true</c>, if unlock was ised, <c>false</c> otherwise.</returns>
	/// <param name="button">Button.</param>
	public static bool IsUnlock( HomeButton button )
	{
		if ( bLockFlag == null )
		{
			// Allocated on first use, with one slot per enum member (10), whichever static method
			// runs first.
			bLockFlag = new bool[Enum.GetNames( typeof( HomeButton ) ).Length];
		}
		return ( bLockFlag[(int)button] == false ); // trueがロック扱いなので反転して返す
	}

	/// <summary>
	/// フラグを使用.
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="flag">フラグ（ロック中trueで制御）.</param>
	public static void SetButtonLock( HomeButton button, bool flag )
	{
		if ( bLockFlag == null )
		{
			bLockFlag = new bool[Enum.GetNames( typeof( HomeButton ) ).Length];
		}
		// true means locked.
		bLockFlag[(int)button] = flag;

		bUpdate = true;
	}

	/// <summary>
	/// 全フラグを一括設定.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public static void SetButtonLockAll( bool flag )
	{
		if ( bLockFlag == null )
		{
			bLockFlag = new bool[Enum.GetNames( typeof( HomeButton ) ).Length];
		}
		for ( int i = 0 ; i < bLockFlag.Length ; i++ )
		{
			bLockFlag[i] = flag;
		}

		bUpdate = true;
	}

	void Update()
	{
		if ( !bUpdate )
		{
			return;
		}
		UpdateButton();
	}
}
