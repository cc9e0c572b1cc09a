/*
 * Builds a battle majin from part models, plays one motion, and turns its animation events into
 * sound effects, voices and particle effects. Given a Majin, PlayMajinParts assembles the parts at
 * once from the BattleResourceCtrl caches. Given DemonData, it starts a coroutine that loads
 * colour, model and motion, keeping IsLoading set while it runs. Both paths reset the transform,
 * build bones for the body type, optionally apply capture scaling, then play the motion. Start
 * must run first, since it creates the effect manager that CreateFx uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattleMajinCtrl : MajinPartsCtrl {
	public Transform m_hideParent;
	public GameObject m_prfFxManager;
	public float m_captureMajinOffset;
	
	Battle3DFxManager m_fxManager;
	
	//-------------------------------------------------------------
	#region MonoBehaviour Variables
	protected override void Start(){
		base.Start();
		GameObject obj = (GameObject)Instantiate(m_prfFxManager);
		m_fxManager = obj.GetComponent<Battle3DFxManager>();
	}

	#endregion
	
	//-------------------------------------------------------------
	#region Public Function
	public void PlayMajinParts(BattleResourceCtrl resourceCtrl, BRARIVEL.DemonData demon, EMajinMotionType motion, GameDefine.EMajinPart atkParts, string layer = "HITOBJ", bool isScaling = false, System.Action didEnd = null)
	{
		// Returns before loading finishes; didEnd is called only if the load reaches its last
		// step.
		StartCoroutine(PlayMajinPartsEX(demon, motion, atkParts, layer, isScaling, didEnd));
	}

	public void PlayMajinParts(BattleResourceCtrl resourceCtrl, Majin majin, EMajinMotionType motion, GameDefine.EMajinPart atkParts, string layer = "HITOBJ", bool isScaling = false, System.Action didEnd = null)
	{
		// Scale and position are reset first so an earlier capture scaling does not carry over.
		this.gameObject.transform.localScale = Vector3.one;
		this.gameObject.transform.localPosition = Vector3.zero;

		InitParts();

		GameDefine.EMajinType type = majin.Type;
		GameObject resource = null;
		MajinParts entity = null;
		MajinDrawDataInfo drawInfo = null;
		for(int i = 0;i < (int)GameDefine.EMajinPart.cNum;++i)
		{
			entity = majin.GetMajinPart((GameDefine.EMajinPart)i);
			if(entity == null){
				continue;
			}
			// Each present part is fetched from the shared cache by its BookId. Parts with no
			// entity or no resource are left unset.
			resource = resourceCtrl.GetPartsResource(entity.BookId, (GameDefine.EMajinPart)i, type);
			if(resource != null){
				SetPartModel(entity.BookId, (GameDefine.EMajinPart)i, resource, layer);
				// Only the body resource supplies the draw data used for scaling.
				if(i == (int)GameDefine.EMajinPart.eBody){
					drawInfo = resource.GetComponent<MajinDrawDataInfo>();
				}
			}

		}

		// Capture scaling takes the body's draw-data scale and raises the model by
		// m_captureMajinOffset. Without draw data, the reset scale stays.
		if(isScaling == true && drawInfo != null){
			MajinCapsuleDrawData data = drawInfo.m_drawData;
			this.gameObject.transform.localScale = data.localScale;
			this.gameObject.transform.localPosition = new Vector3(0f, m_captureMajinOffset, 0f);
		}
		// Particles are hidden whenever scaling is requested, even if no draw data was found.
		if(isScaling == true){
			ParticleSystem[] allParticles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in allParticles)
			{
				particle.gameObject.SetActive(false);
			}
		}

		BuildBone(type);
		SetExAttackAnimClip(type, atkParts);
		PlayAnim(motion);

		if(motion == EMajinMotionType.eSummon){
			// メジン登場：エフェクトの減速音
			Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_BACK);
		}
	}

	public override void PreAttackEvent(AnimationEvent obj)
	{
		AttachAnimEvent(obj);
	}
	public override void AttackEvent(AnimationEvent obj)
	{
		AttachAnimEvent(obj);
	}

	public override void VoEvent(AnimationEvent obj)
	{
		// Only the first ';'-separated field is used, as a voice name. It plays only on the
		// player's turn while a BattleMain instance exists.
		string[] param = obj.stringParameter.Split(';');
		
		if(!string.IsNullOrEmpty(param[0])){
			if(BattleMain.GetInst() != null && BattleMain.GetInst().IsPlayerTurn()){
				Sound_Manager.VO.Play(param[0]);
			}
		}
	}

	public void AttachAnimEvent(AnimationEvent obj)
	{
		// The event's intParameter is shifted down by one to give the sound kind, so 1 plays kind
		// 0.
		int animSeKind = obj.intParameter - 1;
		Sound_Manager.SE.PlaySE((ESEKind)animSeKind);
		string[] param = obj.stringParameter.Split(';');
		
		string strFxId = string.Empty;
		string strFxParent = string.Empty;
		string strVoName = string.Empty;
		
		// The string reads parent;fxId;voice. A single field is only a voice. For "a;3;b", effect
		// 2 is attached under the transform named a, and voice b plays.
		if (param.Length == 1) {
			strVoName    = param [0];
		} else if( 1 < param.Length )
		{
			strFxId = param [1];
			strFxParent = param [0];

			if( 2 < param.Length ) {
				strVoName = param [2];
			}
		}
		
		if (string.IsNullOrEmpty (strFxId) == false &&
			string.IsNullOrEmpty (strFxParent) == false) {
			int indexFx = 0;
			// A non-numeric id leaves indexFx at 0, so -1 reaches CreateFx.
			int.TryParse (strFxId, out indexFx);
			CreateFx (indexFx - 1, strFxParent);
		}
		
		if (string.IsNullOrEmpty (strVoName) == false) {
			if (BattleMain.GetInst () != null && BattleMain.GetInst ().IsPlayerTurn ()) {
				Sound_Manager.VO.Play (strVoName);
			}
		}
	}
	
	void CreateFx(int id, string parentName)
	{
		Transform parent = null;
		// Takes the first transform with that name under the animated object. If none matches,
		// parent stays null and is passed on unchanged.
		Transform[] t = this.m_animation.gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform tf in t)
		{
			if (tf.name == parentName)
			{
				parent = tf;
				break;
			}
		}
		m_fxManager.CreateFx(id, Vector3.zero, parent);
		
	}

	void SetExAttackAnimClip(GameDefine.EMajinType type, GameDefine.EMajinPart atkParts)
	{

		// Holds one clip id per motion slot, each defaulting to the ID of the part that carries
		// motions for this body type.
		int[] clipIds = new int[]{
			m_partResources[(int)cMotionBaseParts[(int)type]].ID,
			m_partResources[(int)cMotionBaseParts[(int)type]].ID,
			m_partResources[(int)cMotionBaseParts[(int)type]].ID,
			m_partResources[(int)cMotionBaseParts[(int)type]].ID,
		};
		int idIdx = (int)EMajinMotionType.eAttack;

		//設定対象ならセットアップ
		if(atkParts != GameDefine.EMajinPart.cNum && GameDefine.cEnableSetPartTbl[(int)type, (int)atkParts] && m_partResources[(int)atkParts] != null){
			clipIds[idIdx] = m_partResources[(int)atkParts].ID;
		}
		
		SetAnimClip(clipIds, type);
	}
	
	public void DeleteFx()
	{
		
		// Destroys the OneShotEffect objects under each part model, skipping parts without a
		// model.
		foreach(MajinPart parts in this.m_partResources)
		{
			if(parts.model == null){
				continue;
			}
			OneShotEffect[] effs = parts.model.GetComponentsInChildren<OneShotEffect>();
			foreach(OneShotEffect eff in effs)
			{
				if(eff.gameObject != null)
				{
					Destroy(eff.gameObject);
				}
			}
		}
	}
	#endregion
	
	
	//-------------------------------------------------------------
	#region Private Function
	protected IEnumerator PlayMajinPartsEX(BRARIVEL.DemonData demon, EMajinMotionType motion, GameDefine.EMajinPart atkParts, string layer = "HITOBJ", bool isScaling = false, System.Action didEnd = null)
	{
		IsLoading = true;

		// Zero scale keeps the model invisible while parts and motions load.
		this.transform.localScale = Vector3.zero;
		this.transform.localPosition = Vector3.zero;

		InitParts();

		GameDefine.EMajinType type = (GameDefine.EMajinType)(demon.MstData.FORM - 1);
		
		if(demon.MstFamily != null)
		{
			// Colour assets load only when the demon has family data.
			yield return StartCoroutine(LoadColorAsset(demon));
		}
		{
			IEnumerator loadModel = LoadModel(demon);
			yield return StartCoroutine(loadModel);
			// The last value LoadModel yields is read as success. On false, the coroutine ends
			// here and no later step runs, didEnd included.
			if(!(bool)loadModel.Current) yield break;
		}
		BuildBone(type);

		{
			IEnumerator loadMotion = LoadMotion(demon.AssetMotionPath);
			yield return StartCoroutine(loadMotion);
			if(!(bool)loadMotion.Current) yield break;
		}
		MajinPart bodyData = m_partResources[(int)GameDefine.EMajinPart.eBody];
		MajinDrawDataInfo drawInfo = bodyData.model.GetComponent<MajinDrawDataInfo>();

		// Scale returns to one here, unless capture scaling below overrides it.
		this.transform.localScale = Vector3.one;
		if(isScaling == true && drawInfo != null){
			this.gameObject.transform.localScale = drawInfo.m_drawData.localScale;
			this.gameObject.transform.localPosition = new Vector3(0f, m_captureMajinOffset, 0f);
		}
		if(isScaling == true){
			ParticleSystem[] allParticles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem particle in allParticles)
			{
				particle.gameObject.SetActive(false);
			}
		}
		PlayAnim(motion);

		if(motion == EMajinMotionType.eSummon){
			// メジン登場：エフェクトの減速音
			Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_BACK);
		}
		// Every child, inactive ones included, moves to the requested layer; the synchronous path
		// instead passes the layer to SetPartModel.
		Transform[] allChilren = this.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChilren) {
			child.gameObject.layer = LayerMask.NameToLayer (layer);
		}

		if (didEnd != null) {
			didEnd ();
		}
		IsLoading = false;
	}
	#endregion
}
