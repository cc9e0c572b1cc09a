/*
 * Instantiates the co-op map prefab under m_mapRoot and initialises its View_CoopMap with the
 * quest id.
 */
using UnityEngine;



public class View_MutiplayCoopMap : UIBase
{
	public GameObject m_prfCoopMap;
	public GameObject m_mapRoot;

	
	
	// 初期化
	public void Init( int questCN )
	{
		GameObject goCoopMap = UIBase.InstantiatePrefab( m_mapRoot, m_prfCoopMap );
		View_CoopMap coopMap = goCoopMap.GetComponent<View_CoopMap>();
		coopMap.Init( questCN );
	}
}
