/*
 * Rebuilds the appearing-majin icon grid. It destroys the existing children, instantiates a random
 * number of icon prefabs numbered from 1, and repositions the grid.
 */
using UnityEngine;

/// <summary>
/// 依頼詳細画面の出現する魔神一覧
/// </summary>
public class QuestInfoApearMajinList : MonoBehaviour
{
	[SerializeField]
	public GameObject	m_goPrefab;
	[SerializeField]
	public UIGrid		m_sGrid;
	
	// Use this for initialization
	public void Init()
	{
		// 全リストアイテムを削除
		{
			foreach( Transform item in m_sGrid.transform )
			{
				GameObject.Destroy( item.gameObject );
			}
		}

		// The integer Random.Range excludes its maximum, so this makes 1 to 9 icons.
		int length = Random.Range( 1, 10 );
		for( int cnt = 0; cnt < length; ++cnt )
		{
			GameObject go	= GameObject.Instantiate( m_goPrefab ) as GameObject;
			go.transform.parent = m_sGrid.transform;
			go.transform.localScale		= Vector3.one;
			go.transform.localPosition	= Vector3.zero;
			go.SetActive( true );

			QuestInfoMajinIcon icon = go.GetComponent<QuestInfoMajinIcon>();
			// The ids are sequential, cnt + 1, so they run from 1 up to the count.
			icon.Init( cnt + 1 );
		}

		m_sGrid.Reposition();
	}
}
