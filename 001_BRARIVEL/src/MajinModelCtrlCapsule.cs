/*
 * Loads a majin model from DemonData for the capsule view and plays a drop appearance. The
 * coroutine hides the model by zeroing ModelRoot's scale and loads color, model, bones and motion
 * in order. It then scales the model from the body's MajinDrawDataInfo, disables particle systems,
 * restores the position recorded in Start and adds MajinCapsuleAppearDrop. m_coroutine and
 * m_coroutineSub point to the running outer and inner coroutines and are reset to null when a
 * stage ends or the load stops early.
 */
using UnityEngine;
using System.Collections;


public class MajinModelCtrlCapsule : MajinPartsCtrl
{
	[SerializeField] GameObject dropCapsuleEffectOrigin;
	GameObject dropCapsuleEffectInstRoot;
	
	IEnumerator m_coroutine   = null;
	IEnumerator m_coroutineSub = null;
	
	// 元の値を保持しておく。
	private Vector3 m_originalLocalPosition = Vector3.zero;
	private Vector3 m_originalLocalRotation = Vector3.zero;
	private Vector3 m_originalLocalScale = Vector3.one * 80.0f;


	protected override void Start()
	{
		var transform = gameObject.transform;

		m_originalLocalPosition = transform.localPosition;
		m_originalLocalRotation = transform.localRotation.eulerAngles;
	}

	/// <summary>
	/// 魔人パーツ再生
	/// </summary>
	public void PlayMajinParts(BRARIVEL.DemonData demon, string layer="BOOKCAPTURE", System.Action didEnd = null)
	{
		StopAllCoroutines();
		m_coroutine = PlayMajinPartsEX(demon, layer, didEnd);
		StartCoroutine(m_coroutine);
	}
	
	
	/// <summary>
	/// 魔人パーツ再生
	/// </summary>
	/// <returns>The majin parts EX.</returns>
	/// <param name="demon">Demon.</param>
	/// <param name="layer">レイヤーの名前.</param>
	IEnumerator PlayMajinPartsEX(BRARIVEL.DemonData demon, string layer = "BOOKCAPTURE", System.Action didEnd = null)
	{
		// Unlike MajinModelCtrl, the hiding is done on ModelRoot rather than this transform, and
		// there is no wait for Start.
		ModelRoot.transform.localScale = Vector3.zero;
		
		InitParts();
		
		GameDefine.EMajinType type = (GameDefine.EMajinType)(demon.MstData.FORM - 1);
		
		// カラーセットのロード
		if (demon.MstFamily != null) {
			yield return StartCoroutine(LoadColorAsset(demon, false));
		}
		
		// 作成
		m_coroutineSub = LoadModel(demon, false);
		yield return StartCoroutine(m_coroutineSub);
		
		// 何かの理由でにモデルデータが取れない場合は、ここでキャンセル
		if (!(bool)m_coroutineSub.Current) {
			m_coroutine = null;
			m_coroutineSub = null;
			yield break;
		}
		
		m_coroutineSub = null;
		
		// ボーン生成
		BuildBone(type);
		
		// アニメーションのロード
		m_coroutineSub = LoadMotion(demon.AssetMotionPath, false);
		yield return StartCoroutine(m_coroutineSub);
		
		if (!(bool)m_coroutineSub.Current) {
			m_coroutine = null;
			m_coroutineSub = null;
			yield break;
		}
		
		m_coroutineSub = null;
		
		// サイズ調整と表示非表示
		var body = m_partResources[0];
		// A missing body or body model ends the load after the motion has loaded, leaving
		// ModelRoot at zero scale and didEnd not called.
		if (body == null) {
			m_coroutine = null;
			yield break;
		}
		
		if (body.model == null) {
			m_coroutine = null;
			yield break;
		}
		
		var captureData = body.model.GetComponent<MajinDrawDataInfo>();
		
		if (captureData != null) {
			ModelRoot.transform.localScale = captureData.m_drawData.localScale;
		} else {
			// Without draw data the root also gets its position and rotation reset, which the
			// draw-data branch leaves as they are.
			ModelRoot.transform.localScale = Vector3.one;
			ModelRoot.transform.localPosition = Vector3.zero;
			ModelRoot.transform.localRotation = Quaternion.identity;
		}
		
		foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>()) {
			ps.gameObject.SetActive(false);
		}

		// 最初に元の値を戻しておく。
		transform.localPosition = m_originalLocalPosition;

		gameObject.AddComponent<MajinCapsuleAppearDrop>();


		// カプセルでエフェクトを生成する。
		if (null != dropCapsuleEffectOrigin) {
			// An effect from an earlier play is destroyed first, so repeated plays replace the
			// effect rather than stacking copies.
			if (dropCapsuleEffectInstRoot) {
				Destroy(dropCapsuleEffectInstRoot);
				dropCapsuleEffectInstRoot = null;
			}
			
			dropCapsuleEffectInstRoot = Instantiate(dropCapsuleEffectOrigin) as GameObject;
			dropCapsuleEffectInstRoot.transform.parent = gameObject.transform;
			// The effect is placed at the body model's world position after being parented.
			dropCapsuleEffectInstRoot.transform.position = body.model.transform.position;
		}

		PlayAnim(EMajinMotionType.eWait2, 0.0f, false);
		
		foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true)) {
			t.gameObject.layer = LayerMask.NameToLayer(layer);
		}
		
		if (didEnd != null) {
			didEnd();
		}

		m_coroutine = null;
	}
}
