/*
 * Loads model part resources for a fixed list of test demons, instantiates each part under an
 * inactive holding parent, and keeps the instances in per-part dictionaries keyed by demon ID.
 * LoadModelResources is a coroutine that a subclass starts; it yields between parts to spread the
 * work over frames, and IsLoading stays true until it finishes. GetPartsResource loads and
 * instantiates a single part on demand, without caching it. Start deactivates the holding parent,
 * so every stored instance stays hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static GameDefine;

//魔神モデル読み込みテスト用クラス
public class TestResourceCtrl : MonoBehaviour
{
    //現在読み込み中か
    public bool IsLoading
	{
        get { return m_isLoading; }
    }
    public Transform m_waitModelParent;


    /// <summary>
    /// Set at the start of LoadModelResources and cleared only after its last part.
    /// </summary>
    protected bool m_isLoading;

    protected Dictionary<int, GameObject> m_bodyResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_pelvisResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_rArmResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_lArmResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_fLegResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_hLegResouces = new Dictionary<int, GameObject>();
    protected Dictionary<int, GameObject> m_wingResouces = new Dictionary<int, GameObject>();

    /// <summary>
    /// Parallel to cTestMajinTypes: index i pairs an ID with its body type, for example index 3
    /// gives ID 4 as winged. Each ID appears once, which Dictionary.Add below requires.
    /// </summary>
    readonly int[] cTestMajinIds = { 1, 2, 3, 4, 5, 7, 8, 9, 10};
    readonly EMajinType[] cTestMajinTypes = { EMajinType.eBiped, EMajinType.e4Legged, EMajinType.e4Legged, EMajinType.eWinged, EMajinType.e4Legged, EMajinType.eBiped, EMajinType.e4Legged, EMajinType.eBiped, EMajinType.eWinged };



    void Start()
	{
        // Children of an inactive parent are inactive in the hierarchy, so parts parked here are
        // not rendered.
        m_waitModelParent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 魔神のパーツ番号とパーツタイプにより、対応するモデルを取ってくる。
    /// </summary>
    public GameObject GetPartsResource(int majinID, EMajinPart part, EMajinType type)
    {
        GameObject parts = null;

        // A null resource for a missing part yields a null result instead of an instance.
        Object resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)part);
        if (resource != null)
        {
            parts = this.GetPartInstance(resource);
        }

        return parts;
    }

    //全パーツを読み込んでおく
    protected IEnumerator LoadModelResources()
	{
		m_isLoading = true;
		// The first yield lets IsLoading read true for a frame before any loading starts.
		yield return true;

		GameObject tmp = null;

		for(int i = 0; i < this.cTestMajinIds.Length; ++i)
		{
			int majinID = this.cTestMajinIds[i];
			EMajinType type = this.cTestMajinTypes[i];

			

			Object resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eBody);
			if (resource != null)
			{        
				tmp = this.GetPartInstance(resource);
				// Dictionary.Add throws on a duplicate key, so running this coroutine twice
				// without clearing the dictionaries would fail at the first demon.
				m_bodyResouces.Add(majinID, tmp);
			}
			yield return true;

			
			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eLeftArm);
			if (resource != null)
			{
				tmp = this.GetPartInstance(resource);
				m_lArmResouces.Add(majinID, tmp);
			}
			yield return true;


			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eRightArm);
			if (resource != null)
			{		
				tmp = this.GetPartInstance(resource);
				m_rArmResouces.Add(majinID, tmp);
			}
			yield return true;

			
			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eLeg);
			if (resource != null)
			{
				tmp = this.GetPartInstance(resource);
				// The eLeg part is stored in the pelvis dictionary. With no yield after it, the
				// leg and front foot load in the same frame.
				m_pelvisResouces.Add(majinID, tmp);
			}


			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eFrontFoot);
			if (resource != null)
			{
				tmp = this.GetPartInstance(resource);
				m_fLegResouces.Add(majinID, tmp);
			}
			yield return true;


			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eHindFoot);
			if (resource != null)
			{
				tmp = this.GetPartInstance(resource);
				m_hLegResouces.Add(majinID, tmp);
			}
			yield return true;


			resource = ModelPartsResource.LoadResource(majinID, (int)type, (int)EMajinPart.eWing);
			if (resource != null)
			{
				tmp = this.GetPartInstance(resource);
				m_wingResouces.Add(majinID, tmp);
			}
			yield return true;
        }

		m_isLoading = false;
	}

    private GameObject GetPartInstance(Object resource)
	{
		//読み込んだModelをInstantiateして、待機場で待たせておく
		GameObject parts = Object.Instantiate(resource) as GameObject;
		// Parenting to the inactive holder is what keeps each new instance hidden.
		parts.transform.parent = this.m_waitModelParent;

		return parts;
    }
}
