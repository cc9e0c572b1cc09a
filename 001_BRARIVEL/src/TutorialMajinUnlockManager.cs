using System;

/// <summary>
/// チュートリアル:ドントアイニードのボタンフラグ管理クラス
/// </summary>
public class TutorialMajinUnlockManager : UIBase
{
	// ボタン定義
	public enum MajinButton
	{
		/// <summary>
		/// The order must match the bLockFlag indices.
		/// </summary>
		Buildup,
		Limitbreak,
		Evolution,
		Sell,
		List,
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
		// List has a flag but no button here.
		GetScript<UIButton>("Btn_reinforcement").isEnabled = IsUnlock(MajinButton.Buildup);
		GetScript<UIButton>("Btn_composition").isEnabled = IsUnlock(MajinButton.Limitbreak);
		GetScript<UIButton>("Btn_rearrange").isEnabled = IsUnlock(MajinButton.Evolution);
		GetScript<UIButton>("Btn_other").isEnabled = IsUnlock(MajinButton.Sell);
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
	public static bool IsUnlock( MajinButton button )
	{
		if ( bLockFlag == null )
		{
			// One slot per enum member is created lazily; default false means unlocked.
			bLockFlag = new bool[Enum.GetNames( typeof( MajinButton ) ).Length];
		}
		return ( bLockFlag[(int)button] == false ); // trueがロック扱いなので反転して返す
	}

	/// <summary>
	/// フラグを使用.
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="flag">フラグ（ロック中trueで制御）.</param>
	public static void SetButtonLock( MajinButton button, bool flag )
	{
		if ( bLockFlag == null )
		{
			bLockFlag = new bool[Enum.GetNames( typeof( MajinButton ) ).Length];
		}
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
			bLockFlag = new bool[Enum.GetNames( typeof( MajinButton ) ).Length];
		}
		for ( int i = 0 ; i < bLockFlag.Length ; i++ )
		{
			bLockFlag[i] = flag;
		}

		// The next Update of a live instance applies the new flags.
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
