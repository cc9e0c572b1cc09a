using System;

/// <summary>
/// チュートリアル:ドントアイニードのボタンフラグ管理クラス
/// </summary>
public class TutorialDictionaryUnlockManager : UIBase
{
	// ボタン定義
	public enum DictionaryButton
	{
		/// <summary>
		/// The order must match the bLockFlag indices, which are cast from these values.
		/// </summary>
		MajinList,
		MajinDictionary,
		WeaponList,
		WeaponDictionary,
	}		

	/// <summary>
	/// 変更されたらUpdateやる更新フラグ
	/// </summary>
	/// <value><c>true</c> if is update; otherwise, <c>false</c>.</value>
	public static bool IsUpdate { set { bUpdate = value; } }

	private static bool bUpdate;

	private void Awake()
	{
		UpdateButton();
	}

	private void UpdateButton()
	{
		bUpdate = false;
		// Each button is enabled only while its flag is unlocked.
		GetScript<UIButton>("Btn_MyMajin").isEnabled = IsUnlock(DictionaryButton.MajinList);
		GetScript<UIButton>("Btn_MajinDictionary").isEnabled = IsUnlock(DictionaryButton.MajinDictionary);
		GetScript<UIButton>("Btn_MyWeapon").isEnabled = IsUnlock(DictionaryButton.WeaponList);
		GetScript<UIButton>("Btn_WeaponDictionary").isEnabled = IsUnlock(DictionaryButton.WeaponDictionary);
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
	public static bool IsUnlock( DictionaryButton button )
	{
		if ( bLockFlag == null )
		{
			// The array is created lazily with one slot per enum member; false means unlocked, so
			// every button starts unlocked.
			bLockFlag = new bool[Enum.GetNames( typeof( DictionaryButton ) ).Length];
		}
		return ( bLockFlag[(int)button] == false ); // trueがロック扱いなので反転して返す
	}

	/// <summary>
	/// フラグを使用.
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="flag">フラグ（ロック中trueで制御）.</param>
	public static void SetButtonLock( DictionaryButton button, bool flag )
	{
		if ( bLockFlag == null )
		{
			bLockFlag = new bool[Enum.GetNames( typeof( DictionaryButton ) ).Length];
		}
		bLockFlag[(int)button] = flag;

		// bUpdate is static, so any live instance applies the change on its next Update.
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
			bLockFlag = new bool[Enum.GetNames( typeof( DictionaryButton ) ).Length];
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
