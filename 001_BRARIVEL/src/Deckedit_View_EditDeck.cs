/*
 * Arranges DeckBuilder.DECK_MAX_NUMBER deck items on an ellipse and spins it. Drags set an angular
 * speed, and Update adds that speed to a base angle each frame and lets it decay. UpdatePosition
 * then places, scales and layers every item from the base angle, so items nearer the front are
 * larger and drawn above the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using Photon;

/** 
#############################################################################
# クラス定義
#############################################################################
**/
public class Deckedit_View_EditDeck : UIBase
{
    public float CircleWidth = 400;   //円軌道の横幅
    public float CircleHeight = 160;   //円軌道の縦幅
    public Vector3 ScaleMax = new Vector3(2, 2, 2);
    public Vector3 ScaleMin = new Vector3(0.5f, 0.5f, 0.5f);
    public bool IsPause = false;
    public bool IsPress = false;

    public static Deckedit_View_EditDeck SharedInstance = null;

    private float m_base = 0;
    private float m_move = 0;
    private Camera m_camera = null;

    /// <summary>
    /// Static, so it is shared across instances. Update and UpdatePosition do nothing until Init
    /// has filled it.
    /// </summary>
    private static List<GameObject> itemList;

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // On a duplicate this removes the new component and keeps SharedInstance on the existing one.
        if (Deckedit_View_EditDeck.SharedInstance != null){
            Destroy(this);
            return;
        }

        Deckedit_View_EditDeck.SharedInstance = this;

        // Drag deltas are converted through the UI camera for layer 10. Without that camera,
        // MovePanel ignores drags.
        UICamera c = UICamera.FindCameraForLayer(10);
        if(c != null){
            this.m_camera = c.cachedCamera;
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        // Only the shared instance builds the items.
        if (Deckedit_View_EditDeck.SharedInstance != this) { return; }
        this.Init();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        itemList = new List<GameObject>();

        for(int i = 0; i < DeckBuilder.DECK_MAX_NUMBER; i++){
            GameObject obj = this.InstantiatePrefab(this.gameObject, "Deckedit_ListItem_EditDeck");
            Deckedit_ListItem_EditDeck item = obj.GetComponent<Deckedit_ListItem_EditDeck>();
            item.Init(i);
            itemList.Add(obj);
        }

        this.UpdatePosition();
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        if(itemList == null){ return; }

        if (this.IsPause == true) { return; }

        this.m_base += m_move;

        // Keeps the base angle within 0 to 360; for example, 365 becomes 5 and -3 becomes 357.
        if(this.m_base > 360)
        {
            this.m_base = this.m_base - 360;
        }else if(this.m_base < 0){
            this.m_base = this.m_base + 360;
        }

        // While pressed, the speed is zeroed after use, so each drag delta set in OnDrag turns the
        // ring once. After release, the speed decays 10% per frame: 10, 9, 8.1.
        if(this.IsPress == true){
            this.m_move = 0;
        }else{
            this.m_move = m_move * 0.9f;
        }

        this.UpdatePosition();        
    }
    /// <summary>
    /// 位置初期化
    /// </summary>
    public void ResetPosition()
    {
        this.m_base = 0;
        this.UpdatePosition();
    }
    /// <summary>
    /// 位置更新
    /// </summary>
    private void UpdatePosition()
    {
        if(itemList == null){ return; }

        for (int i = 0; i < itemList.Count; i++)
        {
            // Items are spaced evenly from the base angle. x follows sin and y follows -cos, so
            // angle 0 sits at the bottom center, the front of the ring.
            float rad = (360f * i / itemList.Count) + this.m_base ;
            float sin = Mathf.Sin(rad * Mathf.Deg2Rad);
            float cos = Mathf.Cos(rad * Mathf.Deg2Rad);

            itemList[i].transform.localPosition = new Vector3(CircleWidth * sin, -CircleHeight * cos);
            // rate runs from 1 at the front to 0 at the back. With four items at base 0, item 0
            // gets scale 2 and depth 40, item 1 at (400, 0) gets 1.25 and 25, and item 2 at the
            // top gets 0.5 and 10.
            float rate = (cos + 1) / 2;
            itemList[i].transform.localScale = this.ScaleMin + (this.ScaleMax - this.ScaleMin) * rate;

            itemList[i].GetComponent<UIPanel>().depth = 10 + (int)(30 * rate);
        }
    }

    /// <summary>
    /// オンプレス
    /// </summary>
    /// <param name="bPress"> The b press. </param>
    void OnPress(bool bPress)
    {
        this.IsPress = bPress;
    }

    /// <summary>
    /// オンドラッグ
    /// </summary>
    /// <param name="delta"> The delta. </param>
    private void OnDrag(Vector2 delta)
    {
        this.MovePanel(delta);
    }

    /// <summary>
    /// パネル移動
    /// </summary>
    /// <param name="delta">The delta.</param>
    public void MovePanel(Vector2 delta) {
        if(this.m_camera == null) { return; }

        // Subtracting two viewport points turns a pixel delta into a fraction of the screen, so a
        // drag across the full width sets a speed of 360 degrees per frame.
        Vector3 dragAmount = this.m_camera.ScreenToViewportPoint(new Vector3(delta.x, delta.y, 0))
            - this.m_camera.ScreenToViewportPoint(new Vector3(0, 0, 0));
        m_move = 360 * dragAmount.x;
    }
}
