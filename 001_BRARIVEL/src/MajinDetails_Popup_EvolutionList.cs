/*
 * A popup that lists parts choices. Init spawns one EvolutionList row per entry into the grid. The
 * popup ends either when a row is tapped, passing that row's parts to the callback, or when close
 * is tapped, passing null. In both cases the popup destroys itself after the callback.
 */
using UnityEngine;
using BRARIVEL;

public class MajinDetails_Popup_EvolutionList : UIBase
{
    DemonPartsData[] m_partsList;
    System.Action<DemonPartsData> m_didEnd;
    
    public void Init(DemonPartsData[] partsList, System.Action<DemonPartsData> didEnd = null)
    {
        m_partsList = partsList;
        m_didEnd = didEnd;

        // An empty array leaves the grid empty, so only close can end the popup; a null array
        // throws here.
        foreach (var parts in m_partsList)
        {
            var item = InstantiatePrefab(GetScript<UIGrid>("PGM_grid").gameObject
                , "MajinDetails_ListItem_EvolutionList").AddComponent<MajinDetails_ListItem_EvolutionList>();
            item.Init(parts, (iItem) =>
                              {
                                  Sound_Manager.SE.PlaySE( ESEKind.eTAP );
                                  
                                  if (m_didEnd != null)
                                      m_didEnd(iItem.DemonPartsData);
                                  // This runs after the callback, so the receiver of the choice
                                  // still sees the popup alive during the call.
                                  Object.Destroy(gameObject);
                              });
        }

        // Asks the grid to lay out the rows that were just added.
        GetScript<UIGrid>("PGM_grid").repositionNow = true;

        EventDelegate.Add(GetScript<UIButton>("PGM_close").onClick, DidTapClose);
    }

    void DidTapClose()
    {
        Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );

        if (m_didEnd != null)
            m_didEnd(null);
        Object.Destroy(gameObject);
    }
}
