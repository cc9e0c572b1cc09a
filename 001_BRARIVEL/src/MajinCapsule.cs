using UnityEngine;
using System.Collections;

//---------------------------------------
//  魔神カプセル
//---------------------------------------

public class MajinCapsule : MonoBehaviour
{
	//---[ 変数 ]-------------------------------

	[SerializeField]
	private Animation	anim;							//アニメーション
	[SerializeField]
	private GameObject	particleAnimRoot;				//パーティクルを再生するオブジェクト

	private System.Action	onAnimEndDelegate = null;	//アニメーション終了時に呼ばれる処理
	
	//---[ メソッド ]-------------------------------

	private void Awake()
	{
		// Starts hidden and still until PlayAnim.
		anim.enabled = false;
		particleAnimRoot.SetActive(false);
	}

	// アニメーション再生
	public void PlayAnim(string animName, System.Action onAnimEnd, float endDelay = 0f)
	{
		onAnimEndDelegate = onAnimEnd;
		anim.enabled = true;

		PlayProc(animName);
		particleAnimRoot.SetActive(true);

		// Started by name with endDelay as its argument. A new PlayAnim replaces the callback and
		// stops an earlier wait coroutine.
		StopCoroutine("WaitAnimEnd");
		StartCoroutine("WaitAnimEnd", endDelay);
	}
	public void StopAnim()
	{
		anim.Stop();
	}

	//---[ コルーチン ]---------------------------
	private IEnumerator WaitAnimEnd(float endDelay)
	{
		// Waits until the clip ends, either finished or stopped, then adds the extra delay.
		while (anim.isPlaying) {
			yield return 0;
		}

		yield return new WaitForSeconds(endDelay);

		if (onAnimEndDelegate != null) {
			onAnimEndDelegate();
		}
	}
	
	// アニメーション名に応じてサウンドを鳴らしてから再生する
	private void PlayProc(string animName)
	{
		if (animName.Equals("capsule_effect1")) {
			Sound_Manager.SE.PlaySE(ESEKind.eWIN);
		}

		anim.Play(animName);
	}
}
