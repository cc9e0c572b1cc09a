/*
 * Draws a difficulty rating as stars in a grid. Each star stands for two points, and an odd value
 * makes the last star half filled.
 */
using UnityEngine;

/// <summary>
/// クエストの難易度表示
/// </summary>
public class QuestInfoDifficulty : MonoBehaviour
{
	/// <summary>
	/// 星表示用
	/// </summary>
	public GameObject m_goStar;
	public UIGrid m_sGrid;

	// Use this for initialization
	public void Init( int difficulty )
	{
		// 2で割った結果が要素数
		// 1 なら半分の星
		// 0 なら同表示
		int starCount	= Mathf.CeilToInt( difficulty / 2.0f );
		// Example: difficulty 5 gives CeilToInt(2.5) = 3 stars, and 5 % 2 = 1, so the third star
		// is half filled. Difficulty 4 gives 2 full stars.
		bool isHalf		= 0 < ( difficulty % 2 );

		// 全リストアイテムを削除
		{
			foreach( Transform item in m_sGrid.transform )
			{
				GameObject.Destroy( item.gameObject );
			}
		}

		// 新しい難易度表示用オブジェクトを生成
		UISprite starSprite = null;
		for( int cnt = 1; cnt <= starCount; ++cnt )
		{
			GameObject go	= GameObject.Instantiate( m_goStar ) as GameObject;
			go.transform.parent			= m_sGrid.transform;
			go.transform.localPosition	= Vector3.zero;
			go.transform.localScale		= Vector3.one;
			go.SetActive( true );

			starSprite = go.GetComponent<UISprite>();
			starSprite.fillAmount = 1.0f;
		}

		// 半分式はラストのみ
		if( isHalf )
		{
			// starSprite still refers to the last star created in the loop.
			starSprite.fillAmount = 0.5f;
		}

		m_sGrid.Reposition();
	}
}
