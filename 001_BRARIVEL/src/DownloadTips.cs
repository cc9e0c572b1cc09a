/*
 * Loading-screen panel: Progress shows a 0–1 value as a percentage and as a slider position. Init
 * starts a loop that shuffles the unlocked terminology entries and shows each entry's name and
 * detail for 16 seconds, cycling without end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public class DownloadTips : MonoBehaviour
{
    public UILabel LabelTitle;
    public UILabel LabelBody;
    public UILabel LabelPercent;
    public UISlider SliderProgress;
    public TipsEffect TipsTitle;
    public TipsEffect TipsBody;
    public UITexture TextureTips;
    public GameObject AnimeRoot;

    public float Progress
    {
        set
        {
            // 0.5 shows as 50.00% where the culture uses two decimal places.
            LabelPercent.text = (100 * value).ToString("f") + "%";
            SliderProgress.value = value;
        }
    }

    public void Init()
    {
        StartCoroutine(TipsPlayEX());
    }

    private IEnumerator TipsPlayEX()
    {
        List<MstTerminology.List> tips = new List<MstTerminology.List>();

        foreach (var t in MasterDataManager.SharedInstance.Cache.TERMINOLOGY.LIST)
        {
            if (!MasterDataManager.SharedInstance.Cache.UNLOCK.Satisfy(t.UNLOCK_CN))
                continue;
            // Giving each tip a random ORDER and sorting by it shuffles the list; the ORDER values
            // are written onto the master data entries themselves.
            t.ORDER = UnityEngine.Random.Range(0, int.MaxValue);
            tips.Add(t);
        }
        tips.Sort((MstTerminology.List a, MstTerminology.List b) => a.ORDER - b.ORDER);

        int index = 0;
        while (true)
        {
            var data = tips[index];
            // Literal \n sequences stored in the text become real line breaks.
            string titleStr = data.NAME.Replace("\\n", "\n");
            string bodyStr = data.DETAIL.Replace("\\n", "\n");
            TipsTitle.text = titleStr;
            TipsBody.text = bodyStr;
            float t = 0;
            while (t < 16)
            {
                t += Time.deltaTime;
                yield return null;
            }
            index = (index + 1) % tips.Count;
        }
    }
}
