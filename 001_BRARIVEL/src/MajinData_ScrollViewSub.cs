/*
 * Shows a base majin part and a compared sub part in a table of rows. SetBase destroys any rows
 * from an earlier call, resets the running length and builds the first page for the new base.
 * SetSub then passes the sub part to that page, so it has an effect only after SetBase. Pages two
 * and three have builders that add their rows the same way. UpdatePosition lays the rows out as a
 * loop offset by m_base.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BRARIVEL;


public class MajinData_ScrollViewSub : UIBase
{
    MajinParts m_MajinBase;
    MajinParts m_MajinSub;

    MajinData_ListItem_Sub01 m_page01;
    MajinData_ListItem_Sub02 m_page02;
    MajinData_ListItem_Sub03 m_page03;


    #region - float -

    public float m_base = 25;

    #endregion


    private List<MajinData_ListItem> m_list;
    private int m_listLength = 0;

    private Camera m_camera;

    void Awake()
    {
        UICamera cam = UICamera.FindCameraForLayer(10);
        if (cam != null)
        {
            m_camera = cam.cachedCamera;
        }

        // Awake runs after Inspector values are applied, so this restores 25 even if another value
        // was set there.
        m_base = 25;
    }

    public void SetBase(MajinParts majin)
    {
        m_MajinBase = majin;
        if (m_list != null)
        {
            foreach (var l in m_list)
            {
                Destroy(l.gameObject);
            }
        }
        m_list = new List<MajinData_ListItem>();
        // Reset together with the list so the CellSize sum covers only the current rows.
        m_listLength = 0;

        CreatePage01();

        GetScript<UITable>("Table").repositionNow = true;
    }

    public void SetSub(MajinParts majin)
    {
        m_MajinSub = majin;
        if (m_page01 != null)
        {
            m_page01.SetSubParts(m_MajinSub);
        }

    }

    private void AddListItem(GameObject obj)
    {
        var scr = obj.GetComponent<MajinData_ListItem>();
        m_list.Add(scr);
        m_listLength += scr.CellSize;
    }

    private void CreatePage01()
    {
        GameObject go = InstantiatePrefab(GetScript<UITable>("Table").gameObject,"MajinData_ListItem_Sub01");

        m_page01 = go.GetComponent<MajinData_ListItem_Sub01>();
        m_page01.SetBaseParts(m_MajinBase);

        AddListItem(go);
    }

    private void CreatePage02()
    {
        GameObject go = InstantiatePrefab(GetScript<UITable>("Table").gameObject, "MajinData_ListItem_Sub02");

        m_page02 = go.GetComponent<MajinData_ListItem_Sub02>();
        m_page02.SetBaseParts(m_MajinBase);

        AddListItem(go);
    }

    private void CreatePage03()
    {
        GameObject go = InstantiatePrefab(GetScript<UITable>("Table").gameObject, "MajinData_ListItem_Sub03");

        m_page03 = go.GetComponent<MajinData_ListItem_Sub03>();
        m_page03.SetBaseParts(m_MajinBase);

        AddListItem(go);
    }

    private void UpdatePosition()
    {
        if (m_list == null)
        {
            return;
        }

        // Example with two rows of 300 (length 600, half 300) and m_base 25: the first row goes to
        // y -25; the second gives 325 % 600 = 325, which exceeds 300 and wraps to -275, so it goes
        // to y 275.
        int HalfLength = m_listLength / 2;

        int offset = 0;
        foreach (var l in m_list)
        {
            // % keeps the sign of the dividend, so a negative m_base gives negative positions,
            // which the next checks wrap into range.
            float pos = (m_base + offset) % m_listLength;
            if (pos < -HalfLength) pos += m_listLength;
            if (pos > HalfLength) pos -= m_listLength;
            l.transform.localPosition = new Vector3(0, -pos, 0);

            offset += l.CellSize;
        }
    }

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

    #endregion
}
