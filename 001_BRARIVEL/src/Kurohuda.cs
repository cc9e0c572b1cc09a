/*
 * Filters the quest master list down to missions whose IsKurohuda flag is set and answers progress
 * questions about them. GetAllKurohuda builds a fresh MissionInfo for every quest on each call,
 * and each of the three query methods calls it again. The queries therefore reflect current
 * mission state but repeat the full rebuild every time.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System;
using System.Collections.Generic;

public static class Kurohuda
{
    public static List<MissionInfo> GetAllKurohuda()
    {
        List<MissionInfo> ret = new List<MissionInfo>();
        var masterData = MasterDataManager.SharedInstance.Cache.QUEST;

        // A missing cache or list yields an empty list rather than null.
        if (masterData != null && masterData.LIST != null)
        {
            for (var i = 0; i < masterData.LIST.Length; i++)
            {
                MissionInfo mission = new MissionInfo(masterData.LIST[i]);
                if(mission.IsKurohuda)
                {
                    ret.Add(mission);
                }
            }
        }

        return ret;
    }

    public static MissionInfo GetRecentUnlockKurohuda()
    {
        MissionInfo ret = null;

        List<MissionInfo> allKurohuda = Kurohuda.GetAllKurohuda();

        for(int i = 0; i < allKurohuda.Count; i++)
        {
            // Scans in master order without sorting and returns the first unlocked, uncleared
            // mission, or null when there is none.
            if(allKurohuda[i].IsUnlock && allKurohuda[i].IsClear == false)
            {
                return allKurohuda[i];
            }
        }

        return ret;
    }

    public static MissionInfo GetNextLockedKurohuda()
    {
        MissionInfo ret = null;

        List<MissionInfo> allKurohuda = Kurohuda.GetAllKurohuda();

        // Orders by Chapter, then Section, ascending, so (1,2), (2,0), (1,1) become (1,1), (1,2),
        // (2,0).
        allKurohuda.Sort((a, b) =>
        {
            if (a.Chapter < b.Chapter) { return -1; }
            if (a.Chapter > b.Chapter) { return 1; }
            return a.Section - b.Section;
        }
        );

        for (int i = 0; i < allKurohuda.Count; i++)
        {
            if (allKurohuda[i].IsUnlock == false && allKurohuda[i].IsClear == false)
            {
                return allKurohuda[i];
            }
        }

        return ret;
    }

    /// <summary>
    /// NEW表示をするため
    /// </summary>
    public static bool HasNewKurohuda()
    {
        bool ret = false;

        List<MissionInfo> allKurohuda = Kurohuda.GetAllKurohuda();

        for(int i = 0; i < allKurohuda.Count; i++)
        {
            // Returns true as soon as any mission is either locked or uncleared. It returns false
            // only when every mission is both unlocked and cleared, or when the list is empty.
            if (allKurohuda[i].IsUnlock == false || allKurohuda[i].IsClear == false)
            {
                return true;
            }
        }

        return ret;
    }
}
