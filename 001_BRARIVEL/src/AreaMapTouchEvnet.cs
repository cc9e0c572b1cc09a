using UnityEngine;

/// <summary>
/// TweenPositionから呼ばれる関数を内包したcomponents
/// </summary>
public class AreaMapTouchEvnet : MonoBehaviour
{
	/// <summary>
	/// エリアマップからホームへ戻る処理
	/// </summary>
	public void AreaMapToHOME()
	{
	}

	/// <summary>
	/// state is passed to EnterStage unchanged.
	/// </summary>
	public void AreaMapState(int state)
	{
		AreaMapManager.Instance.EnterStage(state);
	}
}
