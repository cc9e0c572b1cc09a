/*
 * Spawns the drop-item effect at the source and sends it toward the box type's destination slot;
 * the prefab must carry BattleDropItemEff.
 */
using UnityEngine;

public class BattleItemDropFxMng : MonoBehaviour
{
	public GameObject m_prfFxItemDrop;
	public Transform[] m_DstPos;

	public void PlayEffect( Transform src, GameDefine.EBoxType type ) {

		var fx = Object.Instantiate( m_prfFxItemDrop ) as GameObject;
		fx.transform.position = src.position;

		fx.GetComponent<BattleDropItemEff>().SetData( src.position, m_DstPos[ (int)type ].position );
	}
}
