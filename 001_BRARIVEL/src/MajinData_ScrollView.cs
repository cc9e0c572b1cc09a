/*
 * Shows a DemonData as a vertical NGUI scroll list of two rows and scrolls it automatically. Init
 * builds the rows from prefabs, sums their cell sizes, repositions the table, resets the scroll
 * position, and hooks up the up, down and info buttons. Each LateUpdate compares the content
 * bounds with the panel's clip area so that an arrow shows only where content is hidden. Unless a
 * drag, arrow tap or reset happened within the last three seconds, it then scrolls a little; once
 * the list hits its bounds, it waits three seconds and resets the position. Rows forward their
 * drags through the static SharedInstance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BRARIVEL;


public class MajinData_ScrollView : UIBase
{
    public DemonData DemonData { get { return m_demon; } }
    public UIScrollView ScrollView = null;
    /// <summary>
    /// Set in Awake; list rows reach the view through it when dragged.
    /// </summary>
    public static MajinData_ScrollView SharedInstance;
    private DemonData m_demon;

    private List<MajinData_ListItem> m_list;
    private int m_listLength = 0;

    private Camera m_camera;
    /// <summary>
    /// Holds the Time.time before which auto-scrolling waits; drags, arrow taps and reaching or
    /// resetting the bounds push it three seconds ahead.
    /// </summary>
    private float m_time;
    /// <summary>
    /// Becomes true when the list reaches its bounds, so the next due step resets the position
    /// instead of scrolling.
    /// </summary>
    private bool bReset = false;
    private float m_offsetUp = 0;
    private float m_offsetDown = 0;

    void Awake()
    {
        if (SharedInstance != null)
        {
            Destroy(SharedInstance);
        }

        SharedInstance = this;
        // m_camera stays null if no UI camera handles layer 10, and MovePanel then returns at
        // once.
        UICamera cam = UICamera.FindCameraForLayer(10);
        if (cam != null)
        {
            m_camera = cam.cachedCamera;
        }

        if (null == ScrollView)
        {
            ScrollView = GetScript<UIScrollView>("ScrollView");
        }
    }

    public void Init(DemonData demon)
    {
        m_demon = demon;
        m_list = new List<MajinData_ListItem>();
        RemoveItems<MajinData_ListItem>();
        AddListItem(AddData01());
        AddListItem(AddData02());

        GetScript<UITable>("Table").repositionNow = true;
        GetScript<UIScrollView>("ScrollView").ResetPosition();

        EventDelegate.Add(GetScript<UIButton>("U").onClick, DidTapArrowUP);
        EventDelegate.Add(GetScript<UIButton>("D").onClick, DidTapArrowDW);
        EventDelegate.Add(GetScript<UIButton>("Btn_majin_info").onClick, DidTapInfo);
    }

    private void AddListItem(GameObject obj)
    {
        var scr = obj.GetComponent<MajinData_ListItem>();
        m_list.Add(scr);
        // Two rows of the default CellSize 300 add 600.
        m_listLength += scr.CellSize;
    }

    GameObject AddData01()
    {
        GameObject obj = InstantiatePrefab(GetScript<UITable>("Table").gameObject, "MajinData_ListItem_01");
        obj.GetComponent<MajinData_ListItem_01>().Init(m_demon);
        return obj;
    }

    GameObject AddData02()
    {
        GameObject obj = InstantiatePrefab(GetScript<UITable>("Table").gameObject, "MajinData_ListItem_02");
        obj.GetComponent<MajinData_ListItem_02>().Init(m_demon);
        return obj;
    }

    #region - ScrollView -
    void LateUpdate()
    {
        var bounds = ScrollView.bounds;
        var min = bounds.min;
        var max = bounds.max;

        var clip = ScrollView.panel.finalClipRegion;
        // finalClipRegion holds the centre in x and y and the size in z and w, so half sizes give
        // the clip rectangle's edges.
        var halfWidth = clip.z * 0.5f;
        var halfHeight = clip.w * 0.5f;

        var minView = new Vector2(min.x, min.y);
        var maxView = new Vector2(max.x, max.y);

        var minClip = new Vector2(clip.x - halfWidth, clip.y - halfHeight);
        var maxClip = new Vector2(clip.x + halfWidth, clip.y + halfHeight);

        // With soft clipping and border padding on, the faded border is excluded, so the arrows
        // reflect the fully visible area.
        if (ScrollView.panel.softBorderPadding
            && ScrollView.panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            minClip.x += ScrollView.panel.clipSoftness.x;
            minClip.y += ScrollView.panel.clipSoftness.y;
            maxClip.x -= ScrollView.panel.clipSoftness.x;
            maxClip.y -= ScrollView.panel.clipSoftness.y;
        }

        //アロー
        m_offsetUp = maxView.y - maxClip.y;
        // Example: a content top of 120 against a clip top of 100 gives m_offsetUp 20 and shows
        // the up arrow; a bottom of -250 against -200 gives -50 and shows the down arrow. Offsets
        // within one unit count as fully visible.
        m_offsetDown = minView.y - minClip.y;

        GetScript<UIButton>("U").gameObject.SetActive(m_offsetUp > 1f);
        GetScript<UIButton>("D").gameObject.SetActive(m_offsetDown < -1f);

        // Dragging cancels a pending reset and restarts the three-second wait.
        if (GetScript<UIScrollView>("ScrollView").isDragging)
        {
            bReset = false;
            m_time = Time.time + 3f;
        }

        if (m_time > Time.time)
        {
            return;
        }

        if (bReset)
        {
            GetScript<UIScrollView>("ScrollView").ResetPosition();
            bReset = false;
            m_time = Time.time + 3f;
        }
        else
        {
            // Moves the content slightly each due frame; when RestrictWithinBounds reports that it
            // had to pull the content back, the end was reached.
            GetScript<UIScrollView>("ScrollView").Scroll(-0.01f);
            if (GetScript<UIScrollView>("ScrollView").RestrictWithinBounds(true))
            {
                bReset = true;
                m_time = Time.time + 3f;
            }
        }
    }
    #endregion


    #region - Delegate -

    public void MovePanel(Vector2 delta)
    {
        if (m_camera == null)
        {
            return;
        }
    }

    private void OnPress(bool isFlag)
    {

    }

    void OnDrag(Vector2 delta)
    {
        MovePanel(delta);
    }

    void DidTapInfo()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        MajinDetails_Screen.Open(m_demon);
    }

    /// <summary>
    /// Arrow taps also delay auto-scroll by three seconds; up scrolls by +3 and down by -3, while
    /// the auto-scroll step is negative.
    /// </summary>
    void DidTapArrowUP()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        m_time = Time.time + 3f;
        GetScript<UIScrollView>("ScrollView").Scroll(3f);
    }

    void DidTapArrowDW()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        m_time = Time.time + 3f;
        GetScript<UIScrollView>("ScrollView").Scroll(-3f);
    }

    #endregion
}
