/*
 * Shows one route map, Teito or Manshu as chosen at Init, whose spot children are named by a t_ or
 * m_ prefix, spot_ and a two-digit location number. Init hides every child of spot, then shows,
 * labels and wires each location of its type that has an unlocked YojinBukase or ShuShuyou quest.
 * GoSpot centers the map on a spot, reports its id and leaves only that spot's 02 child
 * highlighted; Update stops centering while the user drags.
 */
using BRARIVEL.Net.Master;
using BRARIVEL.UI.Utility;
using System;
using UnityEngine;
using BRARIVEL;

/**
 * 選択項目
 **/
public class home_route_ScrollView : UIBase
{
    public readonly string SPOT = "spot_";

    private string m_spot;
    private Action<int> m_didTapSpot;

    private bool m_isTeito = true;

    public void Init(Action<int> didTapSpot, bool isTeito)
    {
        m_didTapSpot = didTapSpot;
        m_isTeito = isTeito;

        // For example, isTeito true and location 5 give t_spot_05.
        m_spot = (isTeito? "t_" : "m_") + SPOT;

        // Needs m_spot set just above, since it builds spot names from it.
        ResetSelectEffect();

        foreach(Transform tra in GetScript<Transform>("spot"))
        {
            tra.gameObject.SetActive(false);
        }

        MstUnlock unlock = MasterDataManager.SharedInstance.Cache.UNLOCK;
        MstQuest quest = MasterDataManager.SharedInstance.Cache.QUEST;
        MstLocation location = MasterDataManager.SharedInstance.Cache.LOCATION;

        // ユーザーが解放可能なスポットを決定
        if(unlock != null && quest != null && quest.LIST != null
            && location != null && location.LIST != null
            )
        {
            foreach(var loc in location.LIST)
            {
                MstLocation.List temp = loc;
                var qu = Array.Find(quest.LIST, q => q.LOCATION_CN == temp.CN && (q.TYPE == TokumTypeResource.TypeResource.YojinBukase ||  q.TYPE == TokumTypeResource.TypeResource.ShuShuyou));
                if(qu != null && qu.LOCATION_CN != 0 && unlock.Satisfy(qu.UNLOCK_CN))
                {

                    // 特務で特務のスポットの場合
                    if((isTeito? loc.TYPE == TokumTypeResource.TypeResource.Teito : loc.TYPE == TokumTypeResource.TypeResource.Manshu))
                    {
                        // 該当のスポットが出てくる
                        var spot = GetScript<Transform>(m_spot + string.Format("{0:D2}", qu.LOCATION_CN));
                        spot.gameObject.SetActive(true);

                        // Adds a UIBase so child widgets can be looked up by path under this spot;
                        // each Init call adds another one.
                        var uiB = spot.gameObject.AddComponent<UIBase>();

                        uiB.GetScript<UILabel>("Lab_stagename").text = loc.NAME;
                        uiB.GetScript<UIButton>("Btn_station01_h_t2").enabled = true;
                        EventDelegate.Set(uiB.GetScript<UIButton>("Btn_station01_h_t2").onClick, () =>
                        {
                            GoSpot(qu.LOCATION_CN);
                        });

                        int questCount = MissionInfo.GetQuestCount(loc.CN);

                        uiB.GetScript<UILabel>("new_icon/Lab_num").text = questCount.ToString();
                        // The count label shows only for a positive count.
                        uiB.GetScript<UILabel>("new_icon/Lab_num").gameObject.SetActive(questCount > 0);
                    }
                }
            }
        }
    }


    public void ResetSelectEffect()
    {
        MstLocation location = MasterDataManager.SharedInstance.Cache.LOCATION;

        foreach(var lo in location.LIST)
        {
            if((m_isTeito? lo.TYPE == TokumTypeResource.TypeResource.Teito : lo.TYPE == TokumTypeResource.TypeResource.Manshu))
            {
                // Every location of this map's type needs a spot with a 02 child for this lookup.
                GetScript<Transform>(m_spot + lo.CN.ToString("D2") + "/02").gameObject.SetActive(false);
            }
        }
    }

    public void GoSpot(int id)
    {
        var uiB = GetScript<Transform>(m_spot + string.Format("{0:D2}", id) + "/station_point");

        // Centering runs only when the spot and a UICenterOnChild exist, and is switched off right
        // after so later scrolling does not snap back.
        if(uiB != null && GetComponent<UICenterOnChild>() != null)
        {
            GetComponent<UICenterOnChild>().enabled = true;
            GetComponent<UICenterOnChild>().CenterOn(uiB);
            GetComponent<UICenterOnChild>().enabled = false;
        }

        // Called without a null check, so Init must have run with a callback first.
        m_didTapSpot(id);
        SetSpotId(id);
        ResetSelectEffect();
        GetScript<Transform>(m_spot + id.ToString("D2") + "/02").gameObject.SetActive(true);
    }

    void Update()
    {
        // ドラッグ中は中央寄せを止める
        if(GetComponent<UIScrollView>().isDragging && GetComponent<UICenterOnChild>() != null)
        {
            GetComponent<UICenterOnChild>().enabled = false;
        }
    }

    private void SetSpotId(int id)
    {
    }
}
