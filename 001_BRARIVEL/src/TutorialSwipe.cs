/*
 * Shows a guide that moves through the added points on a loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スワイプクラス.
/// </summary>
public class TutorialSwipe : UIBase
{
	/// <summary>
	/// スワイプするポイント.
	/// </summary>
	private List<object> List;

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		List = new List<object>();
		// Hidden at zero scale until the first point is added.
		transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// スワイプルートを追加.
	/// </summary>
	public void AddPoint( object point )
	{
		List.Add( point );
	}

	/// <summary>
	/// スワイプ開始.
	/// </summary>
	private IEnumerator Start()
	{
		while ( true )
		{
			// リスト数がからっぽだったら
			if ( List.Count == 0 )
			{
				yield return null;
				continue;
			}

			// 表示
			transform.localScale = Vector3.one;
			// The list is read again on each pass, so points added later take effect on the next
			// cycle.
			transform.localPosition = GetPosition( List[0] );

			// スワイプ開始.
			for ( int i = 1; i < List.Count; i++ )
			{
				// Each leg takes 2 seconds with ease-out, and the next leg starts only after the
				// tween disables itself.
				var it = TweenPosition.Begin( gameObject, 2.0f, GetPosition( List[i] ) );
				it.method = UITweener.Method.EaseOut;
				// 移動終了を待つ
				while ( it.enabled )
				{
					yield return null;
				}
			}
			// 1秒間待機して繰り返す.
			yield return new WaitForSeconds( 1 );
		}
	}

	/// <summary>
	/// 座標取得.
	/// </summary>
	private Vector3 GetPosition( object point )
	{
		// A Vector3 is used as a local position as it is. A Transform's world position is
		// converted into the parent's local space. Any other type gives the origin.
		if ( point.GetType() == typeof( Vector3 ) )
		{
			// Vector3はそのまま返す
			return (Vector3)point;
		}
		if ( point.GetType() == typeof( Transform ) )
		{
			var tra = point as Transform;
			return transform.parent.InverseTransformPoint( tra.position );
		}
		return Vector3.zero;
	}
}
