/*
 * Turns a release of the back key (Escape) into a click on the frontmost visible BackkeyControl,
 * or into a quit confirmation when none is hit. Update does nothing while input is locked, while
 * the connection icon shows or while any ScopedBackkeyLock is alive. On a release it projects each
 * enabled BackkeyControl's centre into screen space through every UICamera that renders its layer.
 * It raycasts all BoxColliders at those points and keeps the hit from the deepest camera with the
 * highest raycast depth. IsEnabled is a static counter shared by every instance and lock.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Disables the back key for the lifetime of a using block; nested locks stack because each one
/// moves the shared counter by one.
/// </summary>
public class ScopedBackkeyLock : IDisposable
{
	public ScopedBackkeyLock()
	{
		BackkeyManager.IsEnabled = false;
	}

	public void Dispose()
	{
		BackkeyManager.IsEnabled = true;
	}
}

public class BackkeyManager : MonoBehaviour
{
	private static int LockCount = 0;
	/// <summary>
	/// Setting false decrements and setting true increments, and the key counts as enabled only at
	/// zero. Two nested ScopedBackkeyLocks take the count to -2, and the key works again only after
	/// both are disposed. Every false must be paired with exactly one true.
	/// </summary>
	public static bool IsEnabled
	{
		get
		{
			return LockCount == 0;
		}
		set
		{
			if (value) LockCount++;
			else LockCount--;
		}
	} // 有効無効管理クラスなのでStaticにしています

	private bool m_bPopup = false; //ダイアログPOP中にバックキーを押下されてダイアログを重ね掛けされないように
		
	void Update()
	{
		// まずはロックマネージャーをチェック。入力ロックがかかっていなければ有効
		if(LockInputManager.SharedInstance.IsInUnlockBlock){
		}else if(LockInputManager.SharedInstance.IsLock){
			// Inside an unlock block the input lock is ignored, so the back key still works there.
			return;
		}
		
		// 通信中だったら無効
		if (BRARIVEL.Net.NetworkManager.DisplayConnectingIcon) return;
		
		if (!IsEnabled) return;
		if (!Input.GetKeyUp(KeyCode.Escape)) return;
		// 参照しているカメラの優先順でカーソル位置に近いオブジェクトを探す
		// 参照しているカメラの優先順で Depth でソートするので、
		// カメラの優先順を間違えると開かないので注意！
		GameObject CloseButton = null;	// クリックされたオブジェクト
		float closedCameraDepth = 0;	// クリック対象とするカメラの優先度
		int closedRaycastDepth = 0;		// クリックオブジェクトの深度
		// The screen points come from BackkeyControls, but the hit test below runs over every
		// BoxCollider, so some other collider in front of a back button can win.
		foreach (var obj in UnityEngine.Object.FindObjectsOfType(typeof(BackkeyControl)))
		{
			var bc = obj as BackkeyControl;
			if (!bc.IsEnabled) continue;
	
			// カーソル位置のカメラのワールド座標を求めます
			foreach (var ray in GetScreenPointList(GetCenterPosition(bc.gameObject), GetLayerMask(bc.gameObject)))
			{
				// 全ての BoxCollider を調べて、カーソル位置に一番近いものを探します
				foreach (BoxCollider collider in FindObjectsOfType(typeof(BoxCollider)))
				{
					// Colliders without a UIWidget stay candidates; those whose widget is fully
					// transparent are skipped.
					var widget = collider.GetComponent<UIWidget>();
					if (widget == null )
					{
					}
					else if (widget.color.a <= 0)
						continue;
					
					int raycastDepth = NGUITools.CalculateRaycastDepth(collider.gameObject);
					int layerMask = GetLayerMask(collider.gameObject);
					
					// すべての参照カメラを調べて、カーソル位置と交差するボタンを探す
					for (int cameraindex = 0; cameraindex < UICamera.list.size; cameraindex++)
					{
						// Cameras shallower than the current best are skipped. Because
						// closedCameraDepth starts at 0, cameras with negative depth are never
						// considered.
						var camera = UICamera.list.buffer[cameraindex].cachedCamera;
						if (camera == null)
							continue;
						
						// 現在まで探している中での深度に関する十分条件
						if (camera.depth < closedCameraDepth) continue;
						
						if ((camera.cullingMask & layerMask) == 0)
							continue;
				
						// 現在カメラから表示されているなら
						Ray cameraRay = camera.ScreenPointToRay(ray);
						
						RaycastHit hit = new RaycastHit();
						// The ray is cast at most 100 units into the scene.
						if (collider.Raycast (cameraRay, out hit, 100f))
						{
							// カーソル座標を通るオブジェクトが見つかった
							
							// 現在選ばれているオブジェクトに関する十分条件
							if (CloseButton != null && closedCameraDepth >= camera.depth && closedRaycastDepth > raycastDepth)
								continue;
							
							// A hit replaces the current choice unless the current one sits on a
							// camera at least as deep and has a strictly higher raycast depth, so
							// on equal depths the later hit wins.
							CloseButton = collider.gameObject;
							closedCameraDepth = camera.depth;
							closedRaycastDepth = raycastDepth;
						}
					}
				}
			}
		}
		
		// 角ボタンが取得できなかった場合
		if (CloseButton == null)
		{
			// 閉じる処理をするオブジェクトがない
		}
		else if (CloseButton.GetComponent<BackkeyControl>() != null)
		{
			// 閉じるボタンを押したのと同じ処理を行う
			// SendMessage("onClick")ではボタンが赤くならないので却下
			CloseButton.GetComponent<BackkeyControl>().onClick();
			return;
		}

		// Reached when no hit was found or the winning collider has no BackkeyControl. Only one
		// quit confirmation is shown, because m_bPopup blocks another until the user picks No.
		if (m_bPopup == false)
		{
			m_bPopup = true;
            PopupManager.Create<PopupYN>("PopupYNBackkey").Init(Localization.Get("SYS_BACK_KEY_MESSAGE"), 
			                                                  () =>
			                                                  {
			// Yes kills the current process outside the editor; in the editor nothing happens and
			// m_bPopup stays true.
			if (!Application.isEditor)
			{
				System.Diagnostics.Process p = System.Diagnostics.Process.GetCurrentProcess();
				p.Kill();
			}
		},

		() => {
			m_bPopup = false;//ダイアログPOP中には繰り返しバックキーを押せないようにする
		}, false);
		}
	}
	
	private Vector3 GetCenterPosition(GameObject obj) {
		BoxCollider component = obj.gameObject.GetComponent<BoxCollider>();
		if (component == null)
		{
			// BoxCollider がアタッチされていなければ transform.position
			return obj.transform.position;
		}
		
		// BoxCollider のローカル座標を取得し、
		// BoxCollider がアタッチされたゲームオブジェクトと同じローカル座標を持つ点を求めて、
		// その点がワールド座標で何処にいるかを返す
		return obj.transform.TransformPoint(component.center);
	}
	
	/// <summary>
	/// Single-bit mask for the object's layer, e.g. layer 5 gives 32, tested against each camera's
	/// cullingMask.
	/// </summary>
	private int GetLayerMask(GameObject obj)
	{
		return 1 << obj.layer;
	}
	/// <summary>
	/// One screen point per UICamera that renders the layer; an empty array means no camera sees
	/// the control, so it adds no candidates.
	/// </summary>
	private Vector3[] GetScreenPointList(Vector3 worldPoint, int layerMask) {
		List<Vector3> returnPointList = new List<Vector3>();
		
		// すべての参照カメラを調べて、カーソル位置と交差するボタンを探す
		for (int cameraindex = 0; cameraindex < UICamera.list.size; cameraindex++)
		{
			var camera = UICamera.list.buffer[cameraindex].cachedCamera;
			if (camera == null)
				continue;
			
			// 参照カメラのマスクの中に載っているレイヤーを検知
			if ((camera.cullingMask & layerMask) == 0)
				continue;
			
			// ワールド座標からスクリーン座標に変換して、リストに格納
			returnPointList.Add(camera.WorldToScreenPoint(worldPoint));
		}
		
		return returnPointList.ToArray();
	}
}
