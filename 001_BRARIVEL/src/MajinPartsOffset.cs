/*
 * Holds serialized per-joint position offsets, which MajinPartsCtrl reads by index every frame.
 */
using UnityEngine;

/// <summary>
/// 魔神パーツのオフセット情報を取り扱うクラス
/// </summary>
public class MajinPartsOffset : MonoBehaviour
{
	[SerializeField]private Vector3[] m_offsetParts;

	public Vector3[] OffsetList
	{
		get{ 
			return m_offsetParts;
		}
	}
}
