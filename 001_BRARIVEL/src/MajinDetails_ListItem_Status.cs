/*
 * A status row for one part. It shows the part type and feeds the part's diagram values to the
 * DiagramGenerater, and a tap calls a parameterless callback.
 */
using UnityEngine;

public class MajinDetails_ListItem_Status : UIBase
{
    System.Action m_didTapItem;
    
    public void Init(BRARIVEL.DemonPartsData parts, System.Action didTapItem)
    {
        m_didTapItem = didTapItem;

        // With null parts the callback is kept, but no label is set and no click handler is added,
        // so the row never fires.
        if (parts == null) return;

        GetScript<UILabel>("Lab_parts").text = parts.PartsTypeName;
        GetScript<DiagramGenerater>("DiagramParam").SetParam(parts.DiagramParam);
        EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapItem);
    }

    void DidTapItem()
    {
        if (m_didTapItem != null)
            m_didTapItem();
    }
}
