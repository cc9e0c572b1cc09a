/*
 * Plays the warp sound effect chosen by index, then a coroutine polls the first Animation found in
 * the children each frame until it stops playing, and finally calls the callback if one was given.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// エリア固有UI。
/// </summary>
public class AreaMapWarp : UIBase
{
	public int m_warpSE;


	// セットアップ。
	public void Init( System.Action onFinish )
	{
		StartCoroutine( OnAnimation( onFinish ) );
	}

	/// <summary>
	/// 入場アニメーション終了を待つ。
	/// </summary>
	/// <returns></returns>
	IEnumerator OnAnimation( System.Action onFinish )
	{
		Animation anim = gameObject.GetComponentInChildren<Animation>();
		Sound_Manager.SE.PlaySEIdx( m_warpSE );

		while( anim.isPlaying )
			yield return true;

		if( onFinish != null )
			onFinish();
	}
}
