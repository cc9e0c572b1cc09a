/*
 * Plays the warp transition. It shows a gate until its AreaMapWarp callback reports completion,
 * then shows the destination prefab chosen by EWarped and waits until that prefab's Warp_MoveMovie
 * sets IsEnd. The coroutine is stored so that OnClick can skip the rest while m_bWarpEnd is still
 * false. The normal end and the skip both resume the mission through MissionManager.Resum.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// ワープシーン.
/// ワープゲート、ボスマップなどの遷移予定.
/// </summary>
public class Warp_Scene : SceneBase
{
	public GameObject m_prfWarpGate;
	/// <summary>
	/// Indexed by (int)EWarped, so the array order must follow the enum: 0 eMansyu, 1 eTeito, 2
	/// TAP, 3 MISSION.
	/// </summary>
	public GameObject[] m_prfWarpedList;
	IEnumerator m_onCoroutine;
	bool m_bWarpEnd;

	public enum EWarped
	{
		eMansyu,
		eTeito,
		TAP,
		MISSION,
		eNone,
	}
	public enum EPreWarp
	{
		eTeito,
		eMansyu,
		eNone,
	}
	
	public override void Init( System.Collections.Hashtable option = null)
	{
		Warp_Scene.EPreWarp preWarp = EPreWarp.eNone;
		// eMansyu is used when option has no "warped" key. A present value must be a boxed EWarped
		// for the cast to work.
		Warp_Scene.EWarped warped = EWarped.eMansyu;

		if( option != null)
		{
			if( option.ContainsKey("warped"))
			{
				warped = (EWarped)option["warped"];
			}
		}

		// The enumerator is kept so that OnClick can pass it to StopCoroutine.
		m_onCoroutine = OnExec( preWarp, warped);
		StartCoroutine( m_onCoroutine);
	}

	IEnumerator OnExec( EPreWarp preWarp, EWarped warped)
	{
		bool isWait = true;
		var obj = GameObject.Instantiate( m_prfWarpGate) as GameObject;
		obj.GetComponent<AreaMapWarp>().Init( () =>
		                                     {
													isWait = false;
		                                     });

		// The fade-in starts right after the gate is created, while the loop below waits for its
		// callback.
		global::MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		while (isWait)
			yield return true;

		if( warped != EWarped.eNone)
		{
			// The destination prefab is placed under ScreenRoot at zero position and unit scale.
			var warpedOvj = GameObject.Instantiate(m_prfWarpedList[ (int)warped]) as GameObject;
			warpedOvj.transform.parent = ScreenRoot.transform;
			warpedOvj.transform.localPosition = Vector3.zero;
			warpedOvj.transform.localScale = Vector3.one;
			var move02 = warpedOvj.GetComponent<Warp_MoveMovie>();

			foreach( var trans in warpedOvj.GetComponentsInChildren<Transform>() )
			{
				// GetComponentsInChildren includes the root, so the whole destination prefab moves
				// to the "BG" layer.
				trans.gameObject.layer = LayerMask.NameToLayer( "BG");
			}

			// One frame passes with both objects present before the gate is destroyed.
			yield return true;
			if( obj != null)
			{
				Destroy( obj);
			}
			while (!move02.IsEnd)
			{
				yield return true;
			}
		}
		// Set before the last yield, so a click from here on no longer stops the coroutine.
		m_bWarpEnd = true;
		yield return null;

		// Reached only when the coroutine is not stopped. The skip path in OnClick calls Resum but
		// does not run SE.Stop.
		MissionManager.Resum();
		Sound_Manager.SE.Stop();
	}

	public void OnClick()
	{
		// Nulling the stored coroutine makes a second click do nothing. IsWarpSkip records that
		// the warp was skipped.
		if( m_onCoroutine != null && !m_bWarpEnd)
		{
			StopCoroutine( m_onCoroutine);
			m_onCoroutine = null;
			MissionManager.Resum();
			GameStateManager.Mission.IsWarpSkip = true;
		}
	}
}
