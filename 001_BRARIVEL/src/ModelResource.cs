/*
 * Loads one whole majin prefab from Resources under a fixed parent and attaches fresh copies of
 * its motion clips to the model's Animation. Reloading the same ID is skipped, and a new ID
 * replaces both the model and its clip copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelResource
{
	protected GameObject		m_majinModel;
	protected Transform			m_parent;
	
	protected int				m_majinID 	  = GameDefine.cMajinMotionNone;
	
	protected List<AnimationClip>	m_animList = new List<AnimationClip> ();	// モーション一覧

	public ModelResource (Transform parent)
	{
		m_parent = parent;
	}

	/**
	 *	キャラクターモデル読み込み
	 */
	public GameObject Model
	{
		get{ 
			return m_majinModel; 
		}
	}

	/**
	 *	リソース読み込み
	 */
	public void LoadResource(int majinID)
	{
		// Comparing against the last loaded ID avoids rebuilding an unchanged model.
		if (m_majinID == majinID) {
			return;
		}

		m_majinID = majinID;
		
		string path = "Majin/" + GameDefine.cMajinModelFileName [majinID]; // まじん本体.prefab

		if (m_majinModel != null) { // 既存モデルがあれば消しちゃう
			GameObject.Destroy (m_majinModel);
		}

		m_majinModel = GameObject.Instantiate (Resources.Load (path)) as GameObject;	// 魔神モデル読み込み
		m_majinModel.transform.parent = m_parent; 									// 親にぶら下げる
		
		// アニメーション切り替え
		AnimationClip	animClip = null;
		
		//アニメを消しておく
		for(int i = 0 ; i < m_animList.Count ; ++i)
		{
			animClip = m_animList [i];
			GameObject.Destroy (animClip);
		}
		m_animList.Clear ();	// クリップリストクリア
		
		// アニメをアセットからとってくる
		for(int i = 0 ; i < (int)EMajinMotionType.cNum ; ++i)
		{
			path = "Motion/" + GameDefine.cMajinModelFileName [majinID] + "/" + GameDefine.cMotionTypeName [i];
			animClip = GameObject.Instantiate (Resources.Load (path)) as AnimationClip;		// 何回かコピーして使っているのでインスタンスを生成しておく
			m_animList.Add (animClip);							// リスト登録
		}
		
		Animation anim = m_majinModel.GetComponent<Animation> ();
		
		for (int i = 0; i < m_animList.Count; i++) 
		{
			// インスタンスを放り込む
			anim.AddClip (m_animList [i], GameDefine.cMotionTypeName [i]);
		}
	}

	/**
	 *	親子関連の初期化
	 */
	public void ResetParentObject()
	{
		// Reattaches the model and zeroes its local position; rotation and scale are not reset
		// here.
		m_majinModel.transform.parent = m_parent;
		m_majinModel.transform.localPosition = Vector3.zero;
	}

}
