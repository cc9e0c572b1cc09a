/*
 * Shows a list of rewards: Init creates one listitem_coop_reward entry in the grid for each
 * Multiplay_RewardData and hooks the close button, which destroys the whole popup object.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// コネクト等の報酬見せポップアップ
/// </summary>
public class Multiplay_Reward_Popup : UIBase {
    [SerializeField]
    public UIGrid m_uiGrid;

    public void Init(List<Multiplay_RewardData> rwdList)
    {
        foreach (var item in rwdList)
        {
            GameObject obj = InstantiatePrefab(m_uiGrid.gameObject, "listitem_coop_reward");
            Multiplay_Reward_ListItem item_rwd = obj.GetComponent<Multiplay_Reward_ListItem>();
            // Entries whose prefab lacks the list item component stay in the grid unfilled.
            if (item_rwd)
            {
                item_rwd.Init(item);
            }
        }
        EventDelegate.Add(GetScript<UIButton>("Btn_close").onClick, DidTapClose);
    }

    public void DidTapClose()
    {
        Destroy(this.gameObject);
    }
}
