using UnityEngine;

/// <summary>
/// 矢印用サブ。
/// </summary>
public class AreaMap_Move_Arrow : MonoBehaviour
{
	/// <summary>
	/// 移動距離算出に使う移動先へ求める為の対象物. 頂点位置に設置しておく必要あり.
	/// </summary>
	[SerializeField] GameObject m_goVertex;

	/// <summary>
	/// The vertex must sit at the arrow's tip at scale 1; its distance from the pivot is used as
	/// the unit length.
	/// </summary>
	public GameObject GetVertex()
	{
		return m_goVertex;
	}
}
