using UnityEngine;

/// <summary>
/// チュートリアル：ホームのボタン管理
/// </summary>
public class TutorialHomeIconManager : UIBase
{
	private static bool bUpdate; // フラグが変更された時のみ値更新を行うフラグ

	/// <summary>
	/// 次のチュートリアル処理のあるアイコンを指定.
	/// </summary>
	/// <param name="nextPoint">Next point.</param>
	public static void SetNextPoint ( string nextPoint )
	{
		// These flags are static and shared; bUpdate is cleared by whichever instance runs Update
		// first.
		NextPoint = nextPoint;
		bPoint = true;
		bUpdate = true;
	}
	/// <summary>
	/// 次のチュートリアル処理アイコンを消すことができるなら消す
	/// </summary>
	public static void ClearNextPoint ()
	{
		bPoint = false;
		bUpdate = true;
	}

	private static bool bPoint;
	private static string NextPoint; // 次のチュートリアル処理のあるアイコン

	/// <summary>
	/// 最初の一回
	/// </summary>		
	void Start ()
	{
		UpdateIcon();
	}
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if( !bUpdate )
		{
			return;
		}
		UpdateIcon();
		bUpdate = false;
	}

	GameObject m_icon; // 生成したポインタ保持のポインタ

	void UpdateIcon ()
	{
		if ( m_icon != null )
		{
			Destroy ( m_icon );
		}

		// ポイントを更新
		if ( !bPoint )
		{
			return;
		}
		// NextPoint must name a UIButton that has a "TutorialPoint_in" child.
		m_icon = InstantiatePrefab ( GetScript<UIButton> ( NextPoint ).gameObject.transform.FindChild ( "TutorialPoint_in" ).gameObject, "TutorialNextPointIcon" );
	}
}
