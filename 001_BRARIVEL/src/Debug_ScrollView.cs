/*
 * Fills a debug scroll list by instantiating node prefabs under ContentRoot, each bound to a tap
 * callback. When Init receives a back callback, it first adds a yellow Back node that invokes it.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class Debug_ScrollView : UIBase
{
    public GameObject DebugNodePrefab;
    public GameObject ContentRoot;

    public Action m_didBack;

    public void Init(Action didBack = null)
    {
        m_didBack = didBack;

        if (m_didBack != null)
        {
            Debug_Node backNode = AddNode("Back", MenuBack);
            backNode.SetImageColor(Color.yellow);
        }
    }
     

    public void MenuBack()
    {
      	if( m_didBack != null )
                m_didBack();
    }
    

    public Debug_Node AddNode(string text, Action didTap = null)
    {
        GameObject go = Instantiate(DebugNodePrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        go.GetComponent<RectTransform>().SetParent(ContentRoot.transform, false);

        Debug_Node node = go.GetComponent<Debug_Node>();

        node.Init(text, didTap);

        return node;
    }

        
}
