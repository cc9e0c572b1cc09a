/*
 * Instantiates an effect prefab chosen by index and ignores ids out of range. It moves each
 * renderer to the HITOBJ layer, parents the effect, and attaches a OneShotEffect that uses its
 * ParticleSystem with a 999 lifetime.
 */
using UnityEngine;

public class Battle3DFxManager : MonoBehaviour
{
	public GameObject[] m_listFxPrefub;
	
	// エフェクトを作る。
	public void CreateFx( int id, Vector3 localPos, Transform parent )
	{
		if ( id < 0 || id >= m_listFxPrefub.Length )
		{
			return;
		}
		
		GameObject go = Instantiate( m_listFxPrefub[id] ) as GameObject;
		foreach ( Renderer ren in go.GetComponentsInChildren<Renderer>() )
		{
			ren.gameObject.layer = LayerMask.NameToLayer( "HITOBJ" );
		}
		go.transform.parent = parent;
		OneShotEffect oneShot = go.AddComponent<OneShotEffect>();
		oneShot.m_ParticleEffect = go.GetComponent<ParticleSystem>();
		oneShot.m_LifeTime = 999f;
		// Set after parenting, so the position is relative to the given parent.
		go.transform.localPosition = localPos;
	}
}
