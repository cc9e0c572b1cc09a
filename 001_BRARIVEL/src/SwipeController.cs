/*
 * Turns a one-finger swipe into a click on one of four assigned UIButtons. A touch start and end
 * are recorded in viewport coordinates. At touch end, the horizontal and vertical distances are
 * compared with their minimums independently, so a diagonal swipe can press two buttons,
 * horizontal first. Before clicking, ButtonClick raycasts every BoxCollider through each UICamera
 * to confirm the button is the topmost hit at its own screen position. Input is ignored while
 * LockInputManager or this component's IsLock is locked.
 */
using UnityEngine;
using BRARIVEL.Net.Master;

/// <summary>
/// スワイプスクロールによるUIボタンのクリックイベントを発行するコントローラー.
/// </summary>
[AddComponentMenu("NGUI/CS/SwipeController")]
public class SwipeController : MonoBehaviour
{
    /// スワイプで移動が行われる最小のスワイプ距離（横）.
    public float minSwipeDistX;
    /// スワイプで移動が行われる最小のスワイプ距離（縦）.
    public float minSwipeDistY;
    /// 画面上下左右に対応するボタン.
    public UIButton upButton;
    public UIButton downButton;
    public UIButton leftButton;
    public UIButton rightButton;

    /// スワイプの距離（横）.
    float swipeDistX;
    /// スワイプの距離（縦）.
    float swipeDistY;
    /// スワイプの方向.
    float SignValueX;
    /// スワイプの方向.
    float SignValueY;
    /// スワイプ開始位置.
    Vector2 startPos;
    /// スワイプ終了位置.
    Vector2 endPos;
    /// ロックカウンター.
    /// 負になることもある.
    int m_lockCount = 0;

	/// カメラ.
	Camera m_camera;

	/// 初期化.
	void Awake()
	{
		// Swipe positions are converted with this camera into viewport units (0 to 1), so the
		// minimum distances are fractions of the screen.
		m_camera = UICamera.mainCamera;
	}
    /// <summary>
    /// ロック中の時は true.
    /// ロックされてるときは無効になる.
    /// </summary>
    public bool IsLock
    {
        // Any nonzero count locks the controller, including a negative one left by an extra false.
        // Each true must be matched by exactly one false.
        get { return !(m_lockCount == 0); }
        set {
            if (value)
            {
                m_lockCount++;
            }
            else
            {
                m_lockCount--;
            }
        }
    }
    /// スワイプしたかどうかの判定.
    bool m_bTouch;

    /// 初回フレームの更新直前に呼び出されます.
    void Start()
    {
        // default = 25%
        if (minSwipeDistX == 0)
            minSwipeDistX = 0.25f;

        // A zero threshold becomes 0.25, a quarter of the viewport along that axis.
        if (minSwipeDistY == 0)
            minSwipeDistY = 0.25f;
    }

    /// <summary>
    /// 毎フレーム呼び出されます.
    /// </summary>
    void Update()
    {
        //入力ロック中は何もしない
        if (LockInputManager.SharedInstance.IsLock)
        {
            // Clearing the flag means a touch that began before a lock cannot complete a swipe
            // after the lock ends.
            m_bTouch = false;
            return;
        }

        //ロック中は何もしない
        if (IsLock)
        {
            m_bTouch = false;
            return;
        }

        if (Input.touchCount > 0)
        {
            // Only the first touch is read. Other fingers are ignored.
            Touch t = Input.touches[0];
            switch (t.phase)
            {
                // タッチ開始直後.
                case TouchPhase.Began:
					m_bTouch = true;
					startPos = m_camera.ScreenToViewportPoint(t.position);
                    break;
                // スワイプ終了直後.
                case TouchPhase.Ended:
					// An end without a Began seen by this component is ignored.
					if (!m_bTouch)
							break;

					endPos = m_camera.ScreenToViewportPoint(t.position);

					// Both points share endPos.y, so this is just |end.x − start.x|. Example:
					// start 0.2, end 0.6 gives 0.4, which exceeds 0.25.
					swipeDistX = (new Vector3( endPos.x, endPos.y ) - new Vector3( startPos.x, endPos.y )).magnitude;
                    if (swipeDistX > minSwipeDistX)
                    {
                        SignValueX = Mathf.Sign(endPos.x - startPos.x);
                        if (SignValueX > 0)
                        {
                            // Movement toward positive x clicks leftButton, and movement toward
                            // negative x clicks rightButton.
                            ButtonClick(leftButton);
                        }
                        else if (SignValueX < 0)
                        {
                            ButtonClick(rightButton);
                        }
                    }

					// The points share endPos.x, so this is |end.y − start.y|. Movement toward
					// positive y clicks downButton, and negative y clicks upButton.
					swipeDistY = (new Vector3( endPos.x, endPos.y ) - new Vector3( endPos.x, startPos.y )).magnitude;
                    if (swipeDistY > minSwipeDistY)
                    {
                        SignValueY = Mathf.Sign(endPos.y - startPos.y);
                        if (SignValueY > 0)
                        {
                            ButtonClick(downButton);
                        }
                        else if (SignValueY < 0)
                        {
                            ButtonClick(upButton);
                        }
                    }
                    break;
            }
        }
        else
        {
			// With no touches, the next swipe must start with a fresh Began.
			m_bTouch = false;
        }
    }

    /// <summary>
    /// ボタンを押す
    /// </summary>
    /// <param name="button">ボタン</param>
    private void ButtonClick(UIButton button)
    {
        // クリックできないボタンならば何もしない
        if (!IsUIButton(button))
        {
            return;
        }

        // A RepeatButton receives its start message through SendMessage instead of onClick.
        var rb = button.GetComponent<RepeatButton>();
        if (rb != null)
        {
            rb.target.SendMessage(rb.startFunctionName);
        }
        else if (UIButton.current == null && button.isEnabled)
        {
            // The click fires only if no other button is mid-click. UIButton.current is set while
            // the handlers run so they can read it, then cleared.
            UIButton.current = button;
            EventDelegate.Execute(button.onClick);
            UIButton.current = null;
        }
    }

    /// <summary>
    /// 対象ボタンがクリックイベントを発行するかどうかを判定
    /// </summary>
    /// <param name="button">判定するボタン</param>
    /// <returns>true:発行する false:発行しない</returns>
    private bool IsUIButton(UIButton button)
    {
        // nullならばダメ
        if (button == null)
        {
            return false;
        }
        // 無効ならばダメ
        if (!button.isEnabled)
        {
            return false;
        }
        // 非Activeならばダメ
        if (!button.gameObject.activeSelf)
        {
            return false;
        }

        // ボタンの画面位置を取得
        var pos = GetScreenPoint(button.gameObject);

        // Tracks the best hit so far: its object, its NGUI raycast depth and its camera depth.
        GameObject hitObj = null;
        int hitDepth = 0;
        float hitCameraDepth = 0.0f;

        // スクリーン上の全コライダーを取得
        var objects = FindObjectsOfType(typeof(BoxCollider)) as BoxCollider[];
        foreach (var go in objects)
        {
            //Uiが無いオブジェクトはそのまま判定する
            var ui = go.GetComponent<UIWidget>();
            // Colliders without a UIWidget are always tested. Widgets whose alpha is at or below
            // zero are skipped.
            if (ui == null)
            {
            }
            // アルファ値がゼロならばタッチ判定しない
            else if(ui.color.a <= 0)
            {
                continue;
            }

            var layerMask = 1 << go.gameObject.layer;
            var hitObjectDepth = NGUITools.CalculateRaycastDepth(go.gameObject);
            for (int i = 0; i < UICamera.list.size; ++i)
            {
                var cam = UICamera.list.buffer[i].cachedCamera;
                if (cam == null)
                {
                    continue;
                }
                // Cameras with a lower depth than the current best hit's camera are skipped.
                if (cam.depth < hitCameraDepth)
                {
                    continue;
                }

                // The camera must render the collider's layer.
                if ((cam.cullingMask & layerMask) == 0)
                {
                    continue;
                }
                var ray = cam.ScreenPointToRay(pos);
                RaycastHit hit = new RaycastHit();
                // Each ray is tested only against this collider, out to 100 units.
                if (!go.Raycast(ray, out hit, 100))
                {
                    continue;
                }

                if (hitObj != null)
                {
                    // A hit on a camera that is not deeper is kept only if the current best has
                    // the higher raycast depth. Example: best depth 5; a new hit with depth 3 is
                    // skipped, while depth 5 or 7 replaces it.
                    if (!(hitCameraDepth < cam.depth) && hitDepth > hitObjectDepth)
                    {
                        continue;
                    }
                }

                hitObj = go.gameObject;
                hitCameraDepth = cam.depth;
                hitDepth = hitObjectDepth;
            }
        }

        if (hitObj == null)
        {
            return false;
        }

        // Only a hit on the button's own object counts. A hit on a child collider returns false.
        return hitObj == button.gameObject;
    }
    /// <summary>
    /// 画面上での座標を取得.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private Vector3 GetScreenPoint(GameObject obj)
    {
        // The result comes from the last camera in the list that renders the layer and has the
        // object inside its viewport. Vector3.zero is returned when no camera qualifies.
        var pos = Vector3.zero;
        var layerMask = 1 << obj.gameObject.layer;
        for (int i = 0; i < UICamera.list.size; ++i)
        {
            var cam = UICamera.list.buffer[i].cachedCamera;
            if (cam == null)
            {
                continue;
            }
            if ((cam.cullingMask & layerMask) == 0)
            {
                continue;
            }
            var viewPos = cam.WorldToViewportPoint(obj.transform.position);
            if (viewPos.x < 0) continue;
            if (viewPos.x > 1) continue;
            if (viewPos.y < 0) continue;
            if (viewPos.y > 1) continue;
            pos = cam.WorldToScreenPoint(obj.transform.position);
        }
        return pos;
    }
    private int GetLayerMask(GameObject obj)
    {
        return 1 << obj.layer;
    }
}
