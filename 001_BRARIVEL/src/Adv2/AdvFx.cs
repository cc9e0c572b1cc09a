/*
 * Tag component added to each spawned effect, so AdvFxManager can find and delete it by its FxID
 * and ObjID pair.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvFx
	 *			演出Fxの基底クラス
	 *			実態情報を保持し、演出データ情報と連結する
	 */
	//=============================================================================
	public class AdvFx : MonoBehaviour
	{
		public static readonly int cDensakuIndex = 6;

		// プロパティ
		public int	FxID		{ get; set; }
		public int	ObjID		{ get; set; }
	}
}
