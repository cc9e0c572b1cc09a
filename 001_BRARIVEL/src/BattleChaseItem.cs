/*
 * Shows icons for one side: Init activates the player or enemy grid and collects its UITexture
 * children as slots, SetParam copies a BattleMajin's icon to the main texture, and AddMajinIcon
 * loads icon assets into the next free slot. m_curIndexIcon is the shared slot cursor, so Init
 * must run before AddMajinIcon.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleChaseItem : UIBase
{
	public UITexture			m_sprMajinIcon;
	public AnimationController	m_animCtrl;

	int m_curIndexIcon;
	List<UITexture> m_majinIconList = new List<UITexture>();

	public void Init( bool isEnemy )
	{
		// 表示するグリッドをアクティブする
		GameObject	playerGrid = GetScript<Transform>("player").gameObject;
		GameObject	enemyGrid = GetScript<Transform>("enemy").gameObject;
		playerGrid.SetActive( false );	// プレイヤー
		enemyGrid.SetActive( false );	// 敵

		GameObject objShow = isEnemy ? enemyGrid : playerGrid;
		objShow.SetActive( true );		// アクティブ化

		UIGrid grid = objShow.GetComponentInChildren<UIGrid>();
		foreach (Transform child in grid.transform)
		{
			UITexture majinIcon = child.gameObject.GetComponent<UITexture>();
			if ( majinIcon == null )
				continue;

			// Children without a UITexture are skipped, so there can be fewer slots than grid
			// children.
			m_majinIconList.Add( majinIcon );
		}
		m_curIndexIcon = 0;
	}

	public void SetParam ( BattleMajin majin )
	{
		m_sprMajinIcon.mainTexture = majin.m_icon.mainTexture;
	}

	public void AddMajinIcon( string path, string name )
	{
		// Once every slot is filled, further calls are ignored.
		if ( m_curIndexIcon >= m_majinIconList.Count )
			return;

		// アセットを取得 アイコンのテクスチャを設定
		AssetBundleManager.GetAsset( path + name , (UnityEngine.Object asset, bool isError) => {
			// The cursor is read and advanced only when the asset arrives, so the slot filled is
			// whichever is current at callback time; the bound is checked again because slots may
			// have filled in the meantime.
			if (isError || m_curIndexIcon >= m_majinIconList.Count)
			{
				return;
			}

			UITexture obj = (asset as GameObject).GetComponent<UITexture>();
			m_majinIconList[m_curIndexIcon].mainTexture = obj.mainTexture;
			m_curIndexIcon++;
		});
	}

}
