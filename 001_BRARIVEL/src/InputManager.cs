/*
 * Samples the first touch once per frame and exposes its phase, screen position, a world point and
 * every collider its camera ray passes through. Update clears the per-frame values before reading
 * input. Readers therefore see Canceled, no hits and a zero position on frames with no touch or
 * while paused. Readers that run before this Update in a frame get the previous frame's values.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Static, so pausing applies to every InputManager at once.
    /// </summary>
    public static bool IsPause;
    // 現在（最新）タッチ座標
    protected Vector2 m_touchPos;
    // 現在（最新）タッチフェイズ
    protected TouchPhase m_touchPhase = TouchPhase.Canceled;
    // 現在（最新）タッチ時に衝突したオブジェクトの情報
    protected RaycastHit[] m_hits = null;
    // 現在（最新）タッチ6ワールド座標
    protected Vector3 m_touchPosW = new Vector3();
    // メインカメラ
    public Camera m_mainCamera;

    public TouchPhase TouchPhase { get { return m_touchPhase; } }
    public RaycastHit[] CastHits { get { return m_hits; } }
    public Vector2 TouchPos { get { return m_touchPos; } }
    public Vector3 TouchPosW { get { return m_touchPosW; } }
    /// <summary>
    /// 入力情報更新
    /// </summary>
    private void Update()
    {
        // 入力情報初期化
        m_touchPhase = TouchPhase.Canceled;
        m_hits = null;
        m_touchPos = Vector2.zero;

        // ポーズ中
        if (IsPause) { return; }

        // 入力状態更新
        UpdateTouchEvent();
    }

    private void UpdateMouseEvent()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_touchPhase = TouchPhase.Began;
            UpdateCastObject(Input.mousePosition);

        }
        else if (Input.GetMouseButtonUp(0))
        {
            m_touchPhase = TouchPhase.Ended;
            UpdateCastObject(Input.mousePosition);

        }
        else if (Input.GetMouseButton(0))
        {
            m_touchPhase = TouchPhase.Moved;
            UpdateCastObject(Input.mousePosition);
        }
    }

    private void UpdateTouchEvent()
    {
        if (0 < Input.touchCount)
        {
            m_touchPhase = Input.GetTouch(0).phase;
            UpdateCastObject(Input.GetTouch(0).position);
        }
    }

    private void UpdateCastObject(Vector2 pos)
    {
        m_touchPos = pos;
        Ray ray = m_mainCamera.ScreenPointToRay(pos);
        m_hits = Physics.RaycastAll(ray);
        // ScreenToWorldPoint reads z as the distance from the camera, so the world point lies one
        // unit in front of it.
        Vector3 screenPos = pos;
        screenPos.z = 1.0f;
        m_touchPosW = m_mainCamera.ScreenToWorldPoint(screenPos);
    }
}
