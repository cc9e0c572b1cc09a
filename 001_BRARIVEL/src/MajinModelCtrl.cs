/*
 * Builds and plays a majin model from its parts, either synchronously from a Majin's equipped
 * parts or through a coroutine from DemonData. Start records the starting scale and sets m_bInit,
 * and the coroutine waits on that flag so a call made before Start still restores the right scale.
 * The coroutine keeps the object at zero scale while color, model, bones and motion load in that
 * order, then shows it, plays the wait motion and moves every descendant to the named layer.
 */
using UnityEngine;
using System.Collections;


public class MajinModelCtrl : MajinPartsCtrl
{
	private Vector3 m_defaultParentPos;
	private Vector3 m_defaultScale;
	private bool m_bInit = false;

	protected override void Start()
	{
		if ( gameObject.transform.parent) {
			m_defaultParentPos = gameObject.transform.parent.localPosition;
		}
		
		m_defaultScale = transform.localScale;

		m_bInit = true;
	}
	
	/// <summary>
	/// 魔人パーツ再生
	/// </summary>
	/// <param name="demon">Demon</param>
	/// <param name="layer">layerの名前</param>
	/// <param name="isScaling">スケーリングするか</param>
	/// <param name="isParentScaling">親もスケーリングするか</param>
	public void PlayMajinParts(BRARIVEL.DemonData demon, string layer="BOOKCAPTURE", bool isScaling=false, bool isParentScaling=false, System.Action didEnd = null)
	{
		// Stopping every coroutine first cancels a load still in progress, so only the latest call
		// finishes and calls its didEnd.
		StopAllCoroutines();
		StartCoroutine(PlayMajinPartsEX(demon, layer, isScaling, isParentScaling, didEnd));
	}
	
	
	/// <summary>
	/// 魔神パーツ再生
	/// </summary>
	public void PlayMajinParts(Majin majin, string layer="BOOKCAPTURE")
	{
		InitParts();
		
		GameDefine.EMajinType form = majin.Type;
		
		GameObject go = null;

		// Parts 0 through 6 are tried by casting i to EMajinPart; a slot with no part, no resource
		// or a failed Instantiate is skipped and the rest still build.
		for (int i=0; i<7; i++) {
			var majinParts = majin.GetMajinPart((GameDefine.EMajinPart)i);
			if (majinParts != null) {
				var modelGo = ModelPartsResource.LoadResource(majinParts.BookId, (int)form, i);
				if (modelGo != null) {
					go = Instantiate(modelGo) as GameObject;
					if (go != null) {
						SetPartModel(majinParts.BookId, (GameDefine.EMajinPart)i, go, layer);
					}
				}
			}
		}

		BuildBone(form);
		SetAnimClip(form);

		PlayAnim(EMajinMotionType.eWait2, 0.0f, false);
	}
	
	
	/// <summary>
	/// 魔人パーツ再生
	/// </summary>
	/// <returns>The majin parts EX.</returns>
	/// <param name="demon">Demon.</param>
	/// <param name="layer">レイヤーの名前.</param>
	/// <param name="isScaling">スケーリングするか</param>
	/// <param name="isParentScaling">親もスケーリングするか</param>
	IEnumerator PlayMajinPartsEX(BRARIVEL.DemonData demon, string layer = "BOOKCAPTURE", bool isScaling=false, bool isParentScaling=false, System.Action didEnd = null)
	{
		while (!m_bInit) {
			yield return null;
		}
		
		var tmpLocalScale = m_defaultScale;
		transform.localScale = Vector3.zero;
		
		InitParts();
		
		// FORM is shifted down by one, so FORM 1 becomes enum value 0.
		GameDefine.EMajinType type = (GameDefine.EMajinType)(demon.MstData.FORM - 1);
		
		// カラーセットのロード
		if (demon.MstFamily != null) {
			yield return StartCoroutine(LoadColorAsset(demon,false));
		}
		
		// 作成
		var modelCoroutine = LoadModel(demon, true);
		yield return StartCoroutine(modelCoroutine);
		
		// 何かの理由でにモデルデータが取れない場合は、ここでキャンセル
		if (!(bool)modelCoroutine.Current) {
			yield break;
		}
		
		// ボーン生成
		BuildBone(type);
		
		// アニメーションのロード
		var motionCoroutine = LoadMotion(demon.AssetMotionPath, true);
		yield return StartCoroutine(motionCoroutine);
		
		if (!(bool)motionCoroutine.Current) {
			yield break;
		}
		
		// サイズ調整と表示非表示
		var body = m_partResources[0];
		var captureData = body.model.GetComponent<MajinDrawDataInfo>();
		
		transform.localScale = tmpLocalScale;
		
		if (isScaling) {
			if (captureData != null) {
				ModelRoot.transform.localScale = captureData.m_drawData.localScale;
			} else {
				ModelRoot.transform.localScale = Vector3.one;
			}
			
			foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>()) {
				ps.gameObject.SetActive(false);
			}
		}

		PlayAnim(EMajinMotionType.eWait2, 0.0f, false);

		foreach (Transform t in gameObject.GetComponentsInChildren<Transform>(true)) {
			t.gameObject.layer = LayerMask.NameToLayer(layer);
		}
		
		if (didEnd != null) 
		{
			didEnd();
		}
	}
}
