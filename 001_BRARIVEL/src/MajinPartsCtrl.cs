/*
 * Assembles one character from separately loaded part models, grafts their bone chains into one
 * skeleton, and drives its animation and colour. Parts enter through SetPartModel or the LoadModel
 * coroutine under a shared model root. BuildBone then reparents limb bones onto the body or lower
 * body and picks the Animation component that drives the whole. SetAnimClip and LoadMotion need
 * that Animation, so they must follow BuildBone. InitParts tears everything down and bumps a
 * generation counter that asynchronous load callbacks compare against, which drops results from an
 * earlier build, and each late update adds per-joint offsets on top of the animated pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MajinPartsCtrl : MonoBehaviour
{
	public bool IsLoading;
	protected GameDefine.EMajinType  m_type;
	protected Animation	 m_animation;
	[SerializeField]protected float 	m_scale;
	protected int		 m_majinCn;
	protected int		 m_curMotion;
	/// <summary>
	/// Generation counter: InitParts increments it, and the asynchronous loaders capture it at
	/// start and ignore any callback that arrives after it has changed.
	/// </summary>
	private long		m_id;
	/// <summary>
	/// Child object created in Awake; every part model is parented here, and InitParts destroys all
	/// its children.
	/// </summary>
	private GameObject m_modelRoot;
	
	protected MajinPartsOffset	m_partsOffset;
	protected MajinPartsColor	m_colorParam;
	/// <summary>
	/// Instantiated clip copies owned by this component, which is why SetAnimClip destroys them
	/// before loading new ones.
	/// </summary>
	protected List<AnimationClip>   m_animList = new List<AnimationClip> ();
	/// <summary>
	/// Joints whose local position LateUpdate shifts, filled by BuildBone in a fixed order; entry n
	/// is paired with element n of the body model's MajinPartsOffset.OffsetList.
	/// </summary>
	protected List<OffsetInfo>      m_offsetList = new List<OffsetInfo>();
	
	// 決められた部位番号に対応するモデルや動き
	protected MajinPart[]           m_partResources = new MajinPart[(int)GameDefine.EMajinPart.cNum];

	// ジョイントのモーションルート
	protected Transform[] m_jointNodeList = new Transform[(int)GameDefine.EMajinPart.cNum];

	// 基本モーションに近いもの
	protected readonly int[] cMotionBaseParts = new int[]{ 0, 4, 6 };

	/// <summary>
	/// Set by PlayAnim and cleared by LateUpdate once no tracked motion is playing, so offsets are
	/// only added while an animation is rewriting the joints each frame.
	/// </summary>
	protected bool m_enableOffset = true;

	/// <summary>
	/// Returns the joint recorded for this part by the last BuildBone; the body has no joint, and
	/// any slot BuildBone did not set stays null.
	/// </summary>
	public Transform GetCompositionJoint(GameDefine.EMajinPart part)
	{
		if(part == GameDefine.EMajinPart.eBody){
			return null;
		}
		return m_jointNodeList[(int)part];
	}

	void Awake()
	{
		// Every slot gets an empty MajinPart before any other call, so later code can index
		// m_partResources without checking the slot itself for null.
		for (int i = 0; i < m_partResources.Length; ++i) {
			m_partResources[i] = new MajinPart();
		}
		m_curMotion = GameDefine.cMajinMotionNone;
		// The model root keeps part models apart from other children of this object, so InitParts
		// can destroy them all at once.
		m_modelRoot = new GameObject("model_root");
		m_modelRoot.transform.parent = this.gameObject.transform;
		m_modelRoot.transform.localScale = Vector3.one;
		m_modelRoot.transform.localPosition = Vector3.zero;
		m_modelRoot.transform.localRotation = Quaternion.identity;
	}

    public GameObject ModelRoot
    {
        get { return m_modelRoot; }
    }

	protected virtual void Start()
	{
	}

	// パーツの登録
	public void SetPartModel(int majinID, GameDefine.EMajinPart part, GameObject model, string layer)
	{	
		MajinPart resource = m_partResources[(int)part];
		if (resource == null)
		{
			return;
		}

		// Registering the same ID for a part again is a no-op, and the layer change below is
		// skipped too.
		if (resource.ID == majinID)
		{
			return;
		}


		// A null model keeps the existing registration, but that model is still reparented and
		// relayered below.
		if (model != null)
		{
			resource.ID    = majinID;
			resource.model = model;

			if (part == GameDefine.EMajinPart.eBody)
			{
				// 身体オフセット追加
				m_partsOffset = model.GetComponent<MajinPartsOffset> ();
			}
		}
		
		if (resource.model != null)
		{
			resource.model.transform.parent = m_modelRoot.transform;
			
			// Only objects carrying a Renderer get the new layer; bare bone objects keep theirs.
			Renderer[] meshes = resource.model.GetComponentsInChildren<Renderer> ();
			foreach(Renderer obj in meshes)
			{
				obj.gameObject.layer = LayerMask.NameToLayer (layer);
			}
		}
	}

	// パーツのクリンナップ
	public void InitParts()
	{
		// Bumping the counter first makes any asynchronous load still in flight discard its
		// result.
		m_id++;
		StopAnim ();
		// InitPart hands moved bones back to their own model before destroying it, so destroying
		// one part does not take another part's bones with it.
		foreach(MajinPart resource in m_partResources){
			InitPart(resource);
		}

		m_offsetList.Clear ();	 // 身体オフセット追加
		// The Animation belonged to a destroyed part model; clearing it makes PlayAnim, StopAnim
		// and IsPlaying do nothing until BuildBone runs again.
		m_animation = null;

		// モデルも削除
		foreach(Transform child in m_modelRoot.transform ){
			GameObject.Destroy(child.gameObject);
		}
	}

	public void BuildBone(GameDefine.EMajinType type)
	{
		m_type = type;
		// Clearing first means a type with no case below leaves every joint null.
		for(int i=0; i<m_jointNodeList.Length; ++i){
			m_jointNodeList[i] = null;
		}

		switch(type)
		{
		case GameDefine.EMajinType.eBiped:
			BuildBone_Biped ();
			break;
		case GameDefine.EMajinType.e4Legged:
			BuildBone_4Legged ();
			break;
		case GameDefine.EMajinType.eWinged:
			BuildBone_Winged ();
			break;
		}
	}

	private void BuildBone_Biped()
	{
		MajinPart partsBody = m_partResources [(int)GameDefine.EMajinPart.eBody];
		MajinPart partsLowerBody = m_partResources [(int)GameDefine.EMajinPart.eLeg];
		MajinPart partsUperArmL = m_partResources [(int)GameDefine.EMajinPart.eLeftArm];
		MajinPart partsUperArmR = m_partResources [(int)GameDefine.EMajinPart.eRightArm];

		// Nothing is built unless both body and lower body are present; arms are optional.
		if (partsBody.model != null && partsLowerBody.model != null)
		{
			// パーツ取得
			Transform	spine	  	= partsBody.model.transform.FindChild("Bip001 Spine");
			Transform	leftClavicle  = partsBody.model.transform.FindChild("Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 L Clavicle");
			Transform	rightClavicle = partsBody.model.transform.FindChild("Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle");
			Transform	parentSpine   = partsLowerBody.model.transform.FindChild("Bip001/Bip001 Pelvis");
			
			// 胴体と下半身の紐付け
			PartsParent (spine, parentSpine);
			// Recording the moved bone lets InitPart return it to the body model before that model
			// is destroyed.
			partsBody.moveBorn.Add (spine);

			// 上腕R
			Transform	upperArmR     = null;
			if (partsUperArmR.model != null)
			{
				upperArmR     = partsUperArmR.model.transform.FindChild ("Bip001 R UpperArm");
				PartsParent (upperArmR, rightClavicle);	// 胴体と上腕の紐付け
				partsUperArmR.moveBorn.Add (upperArmR);
			}

			// An entry is added even when the arm is missing, with a null target, so the offset
			// indices stay right arm 0 and left arm 1 whichever parts exist.
			OffsetInfo Info = new OffsetInfo ();     
			Info.target = upperArmR;
			m_offsetList.Add (Info);

			// 上腕L
			Transform	upperArmL   = null;
			if (partsUperArmL.model != null)
			{
			       
				upperArmL   = partsUperArmL.model.transform.FindChild ("Bip001 L UpperArm");
				PartsParent (upperArmL, leftClavicle);	// 胴体と上腕の紐付け
				partsUperArmL.moveBorn.Add (upperArmL);
			}

			 Info = new OffsetInfo ();     
			Info.target = upperArmL;
			m_offsetList.Add (Info);

			// The lower body's Animation drives everything, because the body spine now hangs under
			// its pelvis and the arms hang under the body.
			m_animation			  = m_partResources[(int)GameDefine.EMajinPart.eLeg].model.GetComponent<Animation> ();
			m_jointNodeList[(int)GameDefine.EMajinPart.eRightArm]     = upperArmR;
			m_jointNodeList[(int)GameDefine.EMajinPart.eLeftArm]     = upperArmL;
			// The leg slot records the spine, the point where the body joins the lower body.
			m_jointNodeList[(int)GameDefine.EMajinPart.eLeg]	 = spine;
		}
	}

	/**
	 * 四足のボーン名称確定
	 */ 
	private void BuildBone_4Legged()
	{
		MajinPart partsBody = m_partResources [(int)GameDefine.EMajinPart.eBody];
		MajinPart partsArm  = m_partResources [(int)GameDefine.EMajinPart.eFrontFoot];	// armがないので便宜上前足を上腕と置き換える
		MajinPart partsLeg  = m_partResources [(int)GameDefine.EMajinPart.eHindFoot];	// legがないので便宜上後ろ足を脚と置き換える左右共通

		// ボーンビルド
		if (partsBody == null)
		{
			return;
		}
		
		// Only a missing body model stops this build; front and hind legs are optional.
		if (partsBody.model != null)
		{
			Transform parentPelvis = partsBody.model.transform.FindChild ("Bip001/Bip001 Pelvis");
			
			Transform leftClavicle  = partsBody.model.transform.FindChild ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 L Clavicle");
			Transform rightClavicle = partsBody.model.transform.FindChild ("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle");

			Transform	LeftUpperArm     = null;
			Transform	RightUpperArm    = null;

			if(partsArm.model != null)
			{
				LeftUpperArm   = partsArm.model.transform.FindChild ("Bip001 L UpperArm");
				RightUpperArm    = partsArm.model.transform.FindChild ("Bip001 R UpperArm");

				// Plain parent assignment keeps the bone's world position, unlike PartsParent,
				// which snaps it onto the new parent.
				LeftUpperArm.parent	= leftClavicle;
				RightUpperArm.parent = rightClavicle;

				partsArm.moveBorn.Add (LeftUpperArm);
				partsArm.moveBorn.Add (RightUpperArm);
			}

			// Four-legged offset order is right arm, left arm, right thigh, left thigh, and each
			// entry is kept even when its target is null.
			OffsetInfo Info = new OffsetInfo ();
			Info.target = RightUpperArm;
			m_offsetList.Add (Info);

			Info = new OffsetInfo ();     
			Info.target = LeftUpperArm;
			m_offsetList.Add (Info);
			// 共通部位はLeg（便宜上）としている↑
			Transform	upperLeg     = null;
			Transform	upperLeg2     = null;
			if (partsLeg.model != null)
			{
				upperLeg    = partsLeg.model.transform.FindChild ("Bip001 L Thigh");
				upperLeg2	= partsLeg.model.transform.FindChild ("Bip001 R Thigh");
				
				upperLeg.parent = parentPelvis;
				upperLeg2.parent = parentPelvis;
				
				partsLeg.moveBorn.Add (upperLeg);
				partsLeg.moveBorn.Add (upperLeg2);
			}

			Info = new OffsetInfo ();     
			Info.target = upperLeg2;
			m_offsetList.Add (Info);

			 Info = new OffsetInfo ();
			Info.target = upperLeg;
			m_offsetList.Add (Info);

			// Here the body model's Animation drives the rig, since both leg sets were attached
			// under its pelvis.
			m_animation = m_partResources [(int)GameDefine.EMajinPart.eBody].model.GetComponent<Animation> ();
			// Both leg slots report the pelvis as their joint.
			m_jointNodeList [(int)GameDefine.EMajinPart.eFrontFoot] = parentPelvis;
			m_jointNodeList [(int)GameDefine.EMajinPart.eHindFoot] = parentPelvis;
		}
	}

	private void BuildBone_Winged()
	{
		MajinPart partsBody     = m_partResources [(int)GameDefine.EMajinPart.eBody];
		MajinPart partsLowerBody = m_partResources [(int)GameDefine.EMajinPart.eLeg];
		MajinPart partsUperArmL = m_partResources [(int)GameDefine.EMajinPart.eLeftArm];
		MajinPart partsUperArmR = m_partResources [(int)GameDefine.EMajinPart.eRightArm];
		MajinPart partsWing     = m_partResources [(int)GameDefine.EMajinPart.eWing];

		if (partsBody.model != null && partsLowerBody.model != null) {
			// パーツ取得
			Transform spine = partsBody.model.transform.FindChild ("Bip001 Spine");
			Transform spine1 = partsBody.model.transform.FindChild ("Bip001 Spine/Bip001 Spine1/Bip001 Spine2");
			Transform leftClavicle = partsBody.model.transform.FindChild ("Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 L Clavicle");
			Transform rightClavicle = partsBody.model.transform.FindChild ("Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle");
			Transform parentSpine = partsLowerBody.model.transform.FindChild ("Bip001/Bip001 Pelvis");
			
			// 胴体と下半身の紐付け
			spine.parent = parentSpine;
			partsBody.moveBorn.Add (spine);

			// 上腕R
			Transform upperArmR = null;
			if (partsUperArmR.model != null) {
				upperArmR = partsUperArmR.model.transform.FindChild ("Bip001 R UpperArm");
				upperArmR.parent = rightClavicle;	// 胴体と上腕の紐付け
				partsUperArmR.moveBorn.Add (upperArmR);
			}

			OffsetInfo Info = new OffsetInfo ();     
			Info.target = upperArmR;
			m_offsetList.Add (Info);

			// 上腕L
			Transform upperArmL = null;
			if (partsUperArmL.model != null) {
				upperArmL = partsUperArmL.model.transform.FindChild ("Bip001 L UpperArm");
				upperArmL.parent = leftClavicle;	// 胴体と上腕の紐付け
				partsUperArmL.moveBorn.Add (upperArmL);

			}

			Info = new OffsetInfo ();     
			Info.target = upperArmL;
			m_offsetList.Add (Info);
		// 翼
			Transform wing = null;
			// The wing is attached to Spine2 and adds no offset entry, so winged offsets cover
			// only the two arms.
			if (partsWing.model != null) {
				wing  = partsWing.model.transform.FindChild ("parts_wing");
				PartsParent (wing, spine1);
				partsWing.moveBorn.Add (wing);

			}	
			m_animation = m_partResources[(int)GameDefine.EMajinPart.eLeg].model.GetComponent<Animation> ();
			m_jointNodeList[(int)GameDefine.EMajinPart.eRightArm]     = upperArmR;
			m_jointNodeList[(int)GameDefine.EMajinPart.eLeftArm]     = upperArmL;
			// Winged types record the pelvis for the leg slot, where bipeds record the spine.
			m_jointNodeList[(int)GameDefine.EMajinPart.eLeg]	 = parentSpine;
			m_jointNodeList[(int)GameDefine.EMajinPart.eWing]		 = wing;
		
		}
	}

	// 親子関連付けの補助処理
	public void PartsParent(Transform obj, Transform parent)
	{
		// A bone the lookup did not find is ignored, leaving the hierarchy unchanged.
		if (obj == null) return;
		// Scale is captured before reparenting and restored after, while position is snapped to
		// the new parent's origin.
		Vector3 scale = obj.localScale;
		obj.parent        = parent;
		obj.localPosition = Vector3.zero;
		obj.localScale = scale;
	}

	// モーションのアニメーションクリップを強制設定する
	public void SetAnimClip(GameDefine.EMajinType type)
	{
		// cMotionBaseParts is indexed by type, so all four motion slots use the ID of the single
		// part chosen for that type.
		int[] ids = new int[] {
			m_partResources[cMotionBaseParts[(int)type]].ID,
			m_partResources[cMotionBaseParts[(int)type]].ID,
			m_partResources[cMotionBaseParts[(int)type]].ID,
			m_partResources[cMotionBaseParts[(int)type]].ID
		};
		SetAnimClip(ids, type);
	}

	/**
	 * アニメーションクリップ書き換え
	 */
	protected void SetAnimClip(int[] majinMotionIDs, GameDefine.EMajinType type)
	{
		AnimationClip	animClip = null;

		// Clips from the previous call are Instantiate copies owned here, so they are destroyed
		// rather than just dropped from the list.
		int num = m_animList.Count;
		for(int i = 0 ; i < num ; ++i)			// ローカルにキャプチャされた物を逐次解放
		{
			animClip = m_animList [i];
			GameObject.Destroy (animClip);
		}
		m_animList.Clear ();					// クリップリストクリア
		
		string	filename = string.Empty;
		Object 	dataObj = null;
		for(int motionID = 0 ; motionID < majinMotionIDs.Length ; ++motionID){
			int id = majinMotionIDs [motionID];
			// Example: ID 12 and motion 0 load Motion/majin_00012_<type name>/<first motion name>;
			// if that resource is absent, the type's default parts number is tried in its place.
			filename = GetMajinAnimationPath(id, type, motionID);
			dataObj = Resources.Load (filename);
			if(dataObj == null)
			{
				filename = GetMajinAnimationPath(GameDefine.cDefaultPartsNum[(int)type], type, motionID);
				dataObj = Resources.Load (filename);
			}
			if(dataObj != null){
				animClip = Instantiate (dataObj) as AnimationClip;		// 何回かコピーして使っているのでインスタンスを生成しておく
				m_animList.Add (animClip);							// リスト登録
			}
		}
		
		// Requires m_animation, which BuildBone sets; each copy is registered under the motion
		// name PlayAnim later plays.
		for (int i = 0; i < m_animList.Count; i++) 
		{
			// インスタンスを放り込む
			m_animation.AddClip (m_animList [i], GameDefine.cMotionTypeName [i]);
		}
		
		// The receiver is put on the Animation's own object, where animation events are delivered,
		// and is then pointed back at this controller.
		MajinAnimEvent animEvent = m_animation.gameObject.GetComponent<MajinAnimEvent>();
		if(null == animEvent)
		{
			animEvent = m_animation.gameObject.AddComponent<MajinAnimEvent>();
		}
		animEvent.SetMajinCtrl(this);

		// AlwaysAnimate keeps the rig animating while it is off screen.
		m_animation.cullingType = AnimationCullingType.AlwaysAnimate;
	}

	/**
	 * オフセット値を一括設定
	 */
	public void SetOffsetParam(int index, Vector3 offset)
	{
		// Indices past the entries BuildBone created are ignored.
		if(index < m_offsetList.Count){
			m_offsetList [index].offset = offset;
		}
	}

	/**
	 * アニメーション制御 再生・停止
	 */
	public void PlayAnim(EMajinMotionType motion, float blend = 0.0f, bool force = false)
	{
		// A missing Animation, or a motion at or beyond cNum, makes the call a no-op and leaves
		// the current motion unchanged.
		if(m_animation == null || (int)motion >= (int)EMajinMotionType.cNum){
			return;
		}
		// Blend times up to 0.0001 seconds count as zero and switch instantly; longer ones
		// cross-fade over that many seconds.
		if(blend <= 0.0001f){
			m_animation.Play (GameDefine.cMotionTypeName[(int)motion]);
		} else {
			m_animation.CrossFade(GameDefine.cMotionTypeName[(int)motion],blend);
		}
		m_curMotion = (int)motion;
		// Turns back on the offsets that LateUpdate switched off when the previous motion ended.
		m_enableOffset = true;
	}
	public void StopAnim()
	{
		if(m_animation != null){
			m_animation.Stop ();
		}
	}
	public bool IsPlaying()
	{
		// The None check comes first, so an unset motion never indexes the name table.
		if(m_animation != null && m_curMotion != GameDefine.cMajinMotionNone && m_animation.IsPlaying(GameDefine.cMotionTypeName[m_curMotion])){
			return true;
		}
		return false;
	}

	// 独自のパーツクリンナップ
	public virtual void InitPart(MajinPart majinPart)
	{
		// Order matters: moved bones go back to their own model before it is destroyed, and the
		// bone list is then cleared so a rebuilt part starts empty.
		if (majinPart != null)
		{
			// モデルごと削除
			if (majinPart.model != null)
			{
				// 稼動ボーンが登録されていればその子要素を開放
				foreach (Transform child in majinPart.moveBorn)
				{
					// 親を開放しないと子が追随して取れる・・・
					child.parent = majinPart.model.transform;
				}
				// モデルオブジェクトの削除
				GameObject.Destroy(majinPart.model);
				majinPart.model = null;
			}
			//オブジェクトの削除
			majinPart.moveBorn.Clear ();
			// Resetting the ID lets SetPartModel register the same ID again after cleanup.
			majinPart.ID = -1;
		}
	}

    /// <summary>
    /// Empty virtual hooks that take an AnimationEvent, for subclasses to override.
    /// </summary>
    public virtual void PreAttackEvent(AnimationEvent obj)
    {
    }
	public virtual void AttackEvent(AnimationEvent obj)
	{
	}

	public virtual void VoEvent(AnimationEvent obj)
	{
	}

	private void LateUpdate()
	{
		/**
		 * 身体オフセット適応
		 */
		if(m_enableOffset == true && m_partsOffset != null)
		{
			// アニメーションで上書きされるため反映。押し出し移動を行う
			int index = 0;
			// Entry n of m_offsetList takes element n of the body's OffsetList; a null target
			// still uses up its index, and a shorter OffsetList leaves the later joints untouched,
			// so a biped with a one-element list moves only the right arm.
			foreach(OffsetInfo obj in m_offsetList)
			{
				if(obj.target != null && m_partsOffset.OffsetList.Length > index)
				{
					// The offset is added to the pose the animation wrote this frame, and
					// LateUpdate runs after animation, so the shift is reapplied each frame
					// instead of growing.
					obj.target.localPosition = obj.target.localPosition + m_partsOffset.OffsetList[index];
				}
				
				index++;
			}
		}

		// Once the motion stops, the animation no longer overwrites the joints and further
		// additions would pile up, so offsets stay off until the next PlayAnim.
		if(IsPlaying() == false){
			m_enableOffset = false;
		}
	}

	public static string GetMajinAnimationPath(int majinID, GameDefine.EMajinType type, int motionID)
	{
		// Example: ID 12 becomes majin_00012 through D5 zero padding; motionID indexes
		// cMotionTypeName directly, so it must be below that table's length.
		string path = "Motion/" + "majin_" + majinID.ToString ("D5") + 
						"_" + GameDefine.cTypeName[(int)type] +
						"/" + GameDefine.cMotionTypeName [motionID];
		return path;
	}

	/// <summary>
	/// Loads the model.
	/// </summary>
	/// <returns>The model.</returns>
	public IEnumerator LoadModel(BRARIVEL.DemonData demon, bool bSync = false)
	{
		// Captured generation; only the asynchronous callback compares against it.
		long id = m_id;
        
        // モデル読み込み
		foreach( BRARIVEL.DemonPartsData data in demon.DemonPartsList ){

			if( data == null ){
				continue;
			}
			BRARIVEL.DemonPartsData partsData = data;

			// The callback clears bWait and the loop below polls it once per frame, so each part
			// finishes loading before the next one starts.
			bool bWait = true;
			bool bError = false;
			if (bSync) {
				AssetBundleManager.GetAssetSync (partsData.AssetModelPath, delegate(UnityEngine.Object asset, bool isError) {
					bWait = false;

                    // An asset error leaves bError false, so that part is skipped and loading
                    // continues; only a destroyed controller aborts the whole coroutine.
                    if (isError)
					{
						return;
					}

					// Unity's overloaded comparison makes this true once the component has been
					// destroyed.
					if( this == null ){
						bError = true;
						return;
					}

					GameObject obj = UnityEngine.Object.Instantiate (asset as GameObject) as GameObject;
					obj.transform.parent = m_modelRoot.transform;
					
					// モデルの登録
					MajinPart part = m_partResources [partsData.Category-1];
					part.model = obj;
					if (partsData.Category-1 == (int)GameDefine.EMajinPart.eBody) {
						// 身体オフセット追加
						m_partsOffset = obj.GetComponent<MajinPartsOffset> ();
					}

					// リバインド
					obj.RebindShader();

					// 色
					SetMajinCOlor (obj);
            });
			}else{
				AssetBundleManager.GetAsset (partsData.AssetModelPath, delegate(UnityEngine.Object asset, bool isError)
	                                            {
					bWait = false;

					// 破棄チェック
					if(id != m_id){
						return;
					}

                    if (isError)
					{
						return;
					}

					if( this == null ){
						bError = true;
						return;
					}

					GameObject obj = UnityEngine.Object.Instantiate (asset as GameObject) as GameObject;
                    obj.transform.parent = m_modelRoot.transform;

                    // モデルの登録
					MajinPart part = m_partResources [partsData.Category-1];
                    part.model = obj;
					if (partsData.Category-1 == (int)GameDefine.EMajinPart.eBody) {
	                    // 身体オフセット追加
						m_partsOffset = obj.GetComponent<MajinPartsOffset> ();
	                }

					// リバインド
					obj.RebindShader();

					// 色
					SetMajinCOlor (obj);
	                }, true);
			}

			while (bWait)
			{
				yield return null;
			}

			if (bError)
			{
				// The last value yielded reports the result: false after an abort, true once every
				// part has been handled.
				yield return false;
				yield break;
			}
		}

		yield return true;
	}

	/// <summary>
	/// Loads the motion.
	/// </summary>
	/// <returns>The motion.</returns>
	public IEnumerator LoadMotion(string path, bool bSync = false)
	{
		long id = m_id;

		bool bWait = true;
		bool bError = false;
		// Unlike LoadModel, an asset error here fails the whole load, and a missing Animation also
		// counts as failure, so BuildBone must run first.
		if (bSync) {
			AssetBundleManager.GetAssetSync (path, delegate(UnityEngine.Object asset, bool isError) {
				bWait = false;
			
				if (isError) {
					bError = true;
					return;
				}
			
				if (this == null) {
					bError = true;
					return;
				}

				if (m_animation == null) {
					bError = true;
					return;
				}
			
				// モーションをマージ
				Animation anim = (asset as GameObject).GetComponent<Animation> ();

				// Every name in cMotionTypeName is looked up on the loaded Animation, so the
				// prefab needs a state for each one.
				foreach (string motion in GameDefine.cMotionTypeName) { 
					m_animation.AddClip (anim [motion].clip, motion);
				}
			});
		} else {
			AssetBundleManager.GetAsset (path, delegate(UnityEngine.Object asset, bool isError) {
				bWait = false;
			
				// 破棄チェック
				if (id != m_id) {
					return;
				}
			
				if (isError) {
					bError = true;
					return;
				}
			
				if (this == null) {
					bError = true;
					return;
				}

				if (m_animation == null) {
					bError = true;
					return;
				}
			
				// モーションをマージ
				Animation anim = (asset as GameObject).GetComponent<Animation> ();

				foreach (string motion in GameDefine.cMotionTypeName) { 
					m_animation.AddClip (anim [motion].clip, motion);
				}
			}, true);
		}

		while (bWait)
		{
			yield return null;
		}

		if (bError)
		{
			yield return false;
			yield break;
		}

		// animationのcullingType指定
		MajinAnimEvent animEvent = m_animation.gameObject.GetComponent<MajinAnimEvent>();
		// Same event receiver setup and culling as SetAnimClip, done only after a successful
		// merge.
		if(null == animEvent)
		{
			animEvent = m_animation.gameObject.AddComponent<MajinAnimEvent>();
		}
		animEvent.SetMajinCtrl(this);
		
		m_animation.cullingType = AnimationCullingType.AlwaysAnimate;
		yield return true;
	}

	/// <summary>
	/// Loads the asset.
	/// </summary>
	/// <returns>The asset.</returns>
	protected IEnumerator LoadColorAsset(BRARIVEL.DemonData demon, bool bSync = false)
	{
		// The previous colour component is destroyed before its replacement is added.
		if (m_colorParam != null) {
			Destroy(m_colorParam);
		}
		
		// Example: family CN 7 gives Majin/Color/MajinColor_0007.
		string path = "Majin/Color/MajinColor_" + string.Format("{0:D4}", demon.MstFamily.CN);
		long id = m_id;
		bool bWait = true;
		bool bError = false;
		Object dataObj = null;
		if (bSync) {
			AssetBundleManager.GetAssetSync(path, delegate(UnityEngine.Object asset, bool isError){
				bWait = false;
				if (isError)
				{
					bError = true;
					return;
				}

				if( this == null ){
					bError = true;
					return;
				}
				dataObj = asset as GameObject;
			});
		} else {
			AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object asset, bool isError){
				bWait = false;
				// 破棄チェック
				if( id != m_id ){
					return;
				}
				if (isError)
				{
					bError = true;
					return;
				}

				if( this == null ){
					bError = true;
					return;
				}
				dataObj = asset as GameObject;
			}, true);
		}
		
		while (bWait)
		{
			yield return null;
		}
		
		if (bError)
		{
			yield return false;
			yield break;
		}
		
		// The prefab is instantiated only to read its MajinPartsColor; the values are copied into
		// a new component on this object, and the temporary instance is then destroyed.
		if( dataObj != null ){
			GameObject colorObj = (GameObject)Object.Instantiate(dataObj);
			if (colorObj != null) {
				MajinPartsColor colorParam = colorObj.GetComponent<MajinPartsColor>();
				if(colorParam)
				{
					m_colorParam = this.gameObject.AddComponent<MajinPartsColor> ();
					m_colorParam.SetParam (colorParam);
					// The CN stored here is demon.CN, not the family CN used in the path, and
					// SetMajinCOlor matches colour entries against it.
					m_majinCn = demon.CN;
				}
				GameObject.Destroy(colorObj);
			}
		}
		yield return true;
	}
    /// <summary>
    /// 魔神の色設定
    /// </summary>
    /// <param name="obj">Object.</param>
    public  void SetMajinCOlor(GameObject obj)
	{
		// Does nothing until LoadColorAsset has succeeded; otherwise the first entry whose majinID
		// equals m_majinCn is used.
		if(m_colorParam == null) { return;}

		MajinColorParam colorParam = null;
		
		foreach(MajinColorParam param in m_colorParam.m_colorParam)
		{
			if(m_majinCn == param.majinID)
			{
				colorParam = param;
				break;
			}
		}

		if(colorParam == null)
		{
			return;
		}

		// Inactive children are included, and Renderer.materials yields per-renderer material
		// instances, so materials shared with other objects are not changed.
		Renderer[] obj_list = obj.GetComponentsInChildren<Renderer> (true);
		foreach(Renderer meshes in obj_list)
		{
			foreach(Material mat in meshes.materials)
			{
				string shaderName = mat.shader.name;

				// Only the three listed shaders receive the channel and rate values; all other
				// materials are left as they are.
				if(shaderName == "Custom/Majin/SurfLimSpecular" || shaderName == "Custom/Majin/Diffuse_Cutout" || shaderName == "Custom/Majin/Diffuse")
				{
					mat.SetInt("_RColor", (int)colorParam.colorToRed);
					mat.SetInt("_GColor", (int)colorParam.colorToGreen);
					mat.SetInt("_BColor", (int)colorParam.colorToBlue);
					
					mat.SetFloat("_RRate", colorParam.redRate);
					mat.SetFloat("_GRate", colorParam.greenRate);
					mat.SetFloat("_BRate", colorParam.blueRate);
				}
			}
		}
	}
	// 魔神を構成するパーツ毎の情報
	public class MajinPart
	{
		/// <summary>
		/// SetPartModel compares against this ID to skip re-registration; InitPart resets it to -1.
		/// </summary>
		public int ID;
		public GameObject model;

		/// <summary>
		/// Bones moved out of this part's model into another part's hierarchy; InitPart returns
		/// them before the model is destroyed.
		/// </summary>
		public List<Transform> moveBorn; // モーションに影響を受けるボーン

		public MajinPart()
		{
			ID = GameDefine.cMajinMotionNone;
			moveBorn = new List<Transform>();
			model = null;
		}
	}

	// 身体のオフセット調整情報　
	public class OffsetInfo
	{
		public Transform target;
		public Vector3 offset;	// 上へのオフセット
	}
}
