/*
 * Keeps instantiated majin part models in one dictionary per part, keyed by majin id, all parented
 * under a holder that Start hides. GetPartsResource returns the cached instance, or loads the
 * part, falling back to the type's default part number, then caches it. Later calls for the same
 * id and part get that same instance back. Two protected coroutines preload. LoadModelResources
 * builds three ModelResource entries, and LoadPartsResources fills the caches for a fixed debug
 * list. Each sets m_isLoading while it runs and clears it at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResourceCtrl : MonoBehaviour {

	public Transform		m_waitModelParent;
	
	public bool IsLoading
	{
		get{return m_isLoading;}
	}
	public bool	m_isLoading;
	
	protected List<ModelResource>		m_ModelResourceList = new List<ModelResource>();
	/// <summary>
	/// Count of ModelResource entries; GetModelResource wraps ids by this number.
	/// </summary>
	protected readonly int cModelResourceNum = 3;
	
	//メジンパーツモデル
	protected Dictionary<int, GameObject>		m_bodyResouces = new Dictionary<int, GameObject>();		//胴体
	protected Dictionary<int, GameObject>		m_pelvisResouces = new Dictionary<int, GameObject>();	//骨盤
	protected Dictionary<int, GameObject>		m_rArmResouces = new Dictionary<int, GameObject>();		//右腕
	protected Dictionary<int, GameObject>		m_lArmResouces = new Dictionary<int, GameObject>();		//左腕
	protected Dictionary<int, GameObject>		m_fLegResouces = new Dictionary<int, GameObject>();		//前足
	protected Dictionary<int, GameObject>		m_hLegResouces = new Dictionary<int, GameObject>();		//後足
	protected Dictionary<int, GameObject>		m_wingResouces = new Dictionary<int, GameObject>();		//翼

	//--------------------------------------------------------------
	//デバッグ用
	private readonly int[]		cTestMajinIds = new int[]{1, 2, 3, 4, 5, 7, 8, 9, 10, 201, 301, 13, 34};
	/// <summary>
	/// Parallel to cTestMajinIds: entry i gives the body type for id i, thirteen pairs in all.
	/// </summary>
	private readonly GameDefine.EMajinType[]		cTestMajinTypes = new GameDefine.EMajinType[]{
		GameDefine.EMajinType.eBiped,
		GameDefine.EMajinType.e4Legged,
		GameDefine.EMajinType.e4Legged,
		GameDefine.EMajinType.eWinged,
		GameDefine.EMajinType.e4Legged,
		GameDefine.EMajinType.eBiped,
		GameDefine.EMajinType.e4Legged,
		GameDefine.EMajinType.eBiped,
		GameDefine.EMajinType.eWinged,
		GameDefine.EMajinType.eBiped,
		GameDefine.EMajinType.eBiped,
		GameDefine.EMajinType.eWinged,
		GameDefine.EMajinType.eWinged,
	};
	//==============================================================

	void Start () {
		// Hiding the holder keeps every cached part instance out of view until it is taken from
		// the cache.
		m_waitModelParent.gameObject.SetActive(false);
	}

	public ModelResource GetModelResource(EMajinID modelId)
	{
		int id = (int)modelId;
		// Wraps the id into the loaded entries, so id 4 gives index 1. The list stays empty until
		// LoadModelResources has run, and an earlier call throws.
		id = id % cModelResourceNum;
		return m_ModelResourceList[id];
	}
	protected IEnumerator LoadModelResources()
	{
		m_isLoading = true;
		// The first yield lets one frame pass before any loading starts.
		yield return true;

		for(int i = 0;i < cModelResourceNum;++i)
		{
			ModelResource model = new ModelResource(m_waitModelParent);
			model.LoadResource(i);
			m_ModelResourceList.Add(model);
			yield return true;
		}
		
		m_isLoading = false;
	}
	public GameObject GetPartsResource(int majinID, GameDefine.EMajinPart part, GameDefine.EMajinType type)
	{
		GameObject obj = null;
		switch(part)
		{
		case GameDefine.EMajinPart.eBody:
			// Each case follows the same steps: use the cached instance, else load the id's own
			// part, else the type's default part.
			if(m_bodyResouces.ContainsKey(majinID))
			{
				obj = m_bodyResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_bodyResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						// The default instance is cached under the requested id, so later calls
						// for that id skip both loads.
						m_bodyResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eLeg:	//骨盤
			if(m_pelvisResouces.ContainsKey(majinID))
			{
				obj = m_pelvisResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_pelvisResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_pelvisResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eLeftArm:
			if(m_lArmResouces.ContainsKey(majinID))
			{
				obj = m_lArmResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_lArmResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_lArmResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eRightArm:
			if(m_rArmResouces.ContainsKey(majinID))
			{
				obj = m_rArmResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_rArmResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_rArmResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eFrontFoot:
			if(m_fLegResouces.ContainsKey(majinID))
			{
				obj = m_fLegResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_fLegResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_fLegResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eHindFoot:
			if(m_hLegResouces.ContainsKey(majinID))
			{
				obj = m_hLegResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_hLegResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_hLegResouces.Add(majinID, obj);
					}
				}

			}
			break;
		case GameDefine.EMajinPart.eWing:
			if(m_wingResouces.ContainsKey(majinID))
			{
				obj = m_wingResouces[majinID];
			}else
			{
				Object res = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
				if(res != null)
				{
					obj = GetPartInstance(res);
					m_wingResouces.Add(majinID, obj);
				}else{
					//デフォルト
					res = ModelPartsResource.LoadResource(GameDefine.cDefaultPartsNum[(int)type], (int)type, (int)part);
					if(res != null){
						obj = GetPartInstance(res);
						m_wingResouces.Add(majinID, obj);
					}
				}

			}
			break;
		}
		// Null comes back when both loads fail, in which case nothing is cached and the next call
		// tries again, or when the part is not one of the cases above.
		return obj;
	}

	protected IEnumerator LoadPartsResources()
	{
		
		m_isLoading = true;
		yield return true;
		
		Object resource = null;
		GameObject obj = null;
		// Loads every part of each listed id, yielding a frame between most loads to spread the
		// work.
		for(int i = 0;i < cTestMajinIds.Length;++i)
		{
			
			int majinID = cTestMajinIds[i];
			GameDefine.EMajinType type = cTestMajinTypes[i];
			resource = ModelPartsResource.LoadResource(majinID, (int)type, 0);
			if(resource != null)
			{
				obj = GetPartInstance(resource);
				// Dictionary.Add throws on a key already present, so this must not run after any
				// of these ids is already cached.
				m_bodyResouces.Add(majinID, obj);
			}
			yield return true;
			
			{
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eLeftArm);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_lArmResouces.Add(majinID, obj);
				}
				yield return true;
				
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eRightArm);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_rArmResouces.Add(majinID, obj);
				}
				yield return true;
				
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eLeg);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_pelvisResouces.Add(majinID, obj);
				}
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eFrontFoot);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_fLegResouces.Add(majinID, obj);
				}
				yield return true;
				
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eHindFoot);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_hLegResouces.Add(majinID, obj);
				}
				yield return true;
				
				resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)GameDefine.EMajinPart.eWing);
				if(resource != null)
				{
					obj = GetPartInstance(resource);
					m_wingResouces.Add(majinID, obj);
				}
				yield return true;
			}
			
		}
		m_isLoading = false;
	}
	
	private GameObject GetPartInstance(Object resource)
	{
		GameObject obj = (GameObject)Instantiate(resource);
		
		SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer skin in skins)
		{
			// Skinned meshes keep updating while off screen.
			skin.updateWhenOffscreen = true;
		}
		
		
		// Parenting under the hidden holder keeps the new instance inactive in the scene.
		obj.transform.parent = m_waitModelParent;
		
		return obj;
	}
}
