/*
 * Fills one glossary slot. In title mode it shows a term name and NEW mark. In word mode it shows
 * a description page, wrapping the detail text into up to five lines of at most 21 visible
 * characters while keeping ruby markup whole. The list view also uses bare instances as data
 * holders for its page selectors, reading glossaryData from them and marking padding entries with
 * SetDummy. Labels and sprites are found by GameObject name through GetScript, so the prefab's
 * child names must match these strings.
 */
using UnityEngine;
using BRARIVEL.Net.Master;
using System.Collections.Generic;

public class Glossary_ListItem : UIBase
{
    /// <summary>
    /// Entries whose CN is 0 count as padding: isDummy reports them, and both setters hide the slot
    /// for them.
    /// </summary>
    public GlossaryData glossaryData;
    /// <summary>
    /// Set by SetTitle from the title selector's PageNum.
    /// </summary>
    public int page;

    /// <summary>
    /// ページ選択用の機能。ページ番号を保持している必要あり
    /// </summary>
    public void SetTitle(GlossaryData gd, int i)
    {
        this.glossaryData = gd;
        this.page = i;
        
        // The label named after this GameObject is shown again because ClearTitle hides it; when
        // gd is null nothing else changes here.
        GetScript<UILabel>(name).gameObject.SetActive(true);

        if (gd != null && gd.NAME != null)
        {
            GetScript<CommonTalkLab>(name).SetTalkText(gd.NAME);
            GetScript<UISprite>("NEW_mark").gameObject.SetActive(gd.IsNew);
        }
        // gd.CN が0ならダミー
        else if (gd != null && gd.CN == 0)
        {
            // A padding entry with no NAME hides the whole slot instead of showing an empty title.
            gameObject.SetActive(false);
        }
    }

    public void ClearNewMark()
    {
        GetScript<UISprite>("NEW_mark").gameObject.SetActive(false);
    }

    public void ClearNewMarkForWord()
    {
        GetScript<UISprite>("NEW_mark").gameObject.SetActive(false);
    }

    public void SetDummy()
    {
        // Wraps a freshly built MstTerminology.List so the holder carries data that isDummy can
        // test.
        glossaryData = new GlossaryData(new MstTerminology.List());
    }

    public bool isDummy()
    {
        return glossaryData.CN == 0;
    }

    public void ClearTitle()
    {
        GetScript<CommonTalkLab>(name).Init();
        GetScript<UILabel>(name).text = string.Empty;
        // The NEW mark is left on here; SetTitle sets it from IsNew only for entries that have a
        // name.
        GetScript<UISprite>("NEW_mark").gameObject.SetActive(true);

        GetScript<UILabel>(name).gameObject.SetActive(false);
    }

    public void SetWord(GlossaryData gd)
    {
        this.glossaryData = gd;

        // gd.CN が0ならダミー
        if (glossaryData != null && glossaryData.CN == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        GetScript<UISprite>("NEW_mark").gameObject.SetActive(gd.IsNew);

        GetScript<Glossary_ListItem>(name).gameObject.SetActive(true);

        GetScript<CommonTalkLab>("Lab_wordname01").Init();
        GetScript<CommonTalkLab>("Lab_wordname01").SetTalkText(gd.NAME);

        GetScript<CommonTalkLab>("Lab_word01").Init();
        GetScript<CommonTalkLab>("Lab_word02").Init();
        GetScript<CommonTalkLab>("Lab_word03").Init();
        GetScript<CommonTalkLab>("Lab_word04").Init();
        GetScript<CommonTalkLab>("Lab_word05").Init();

        // DETAIL stores line breaks as the two characters backslash and n, so splitting on that
        // literal text gives the source lines.
        var kaigyo = gd.DETAIL.Split(new string[]{"\\n"}, System.StringSplitOptions.None);
        
        var describeList = new List<string>();

        // Opening ruby tags are collected from the whole text in order, before the per-line pass
        // swaps each one for a single '%' so tags do not count toward line length.
        var rubiDics = GetRubiList(gd.DETAIL);

        foreach(var line in kaigyo)
        {
            // 置換リスト　
            var tr = System.Text.RegularExpressions.Regex.Replace(line, "<rubi=+.*?>", "%");
            tr = System.Text.RegularExpressions.Regex.Replace(tr, "</rubi>", "$");
            var strLine = 0;
            var desc = string.Empty;
            // The '%' and '$' markers are copied without being counted. After 21 counted
            // characters the chunk is closed, and the 22nd character starts the next chunk with
            // strLine at 1. Example: a 45-character line with no ruby gives chunks of 21, 21 and
            // 3.
            for (int i = 0; i < tr.Length; i++)
            {
                if(tr[i] == '%' || tr[i] == '$')
                {
                    desc += tr[i];
                    continue;
                }

                strLine++;

                if(strLine <= 21)
                {
                    desc += tr[i];
                }
                else 
                {
                    describeList.Add(desc);
                    strLine = 1;
                    desc = string.Empty + tr[i];
                }
            }
            // The last chunk of each source line is always added, so an empty source line yields
            // an empty display line.
            describeList.Add(desc);
        }

        // j runs across all chunks, so the n-th '%' anywhere is replaced by the n-th collected
        // tag; this depends on GetRubiList and the Replace above using the same pattern.
        var j = 0;
        for (int i = 0; i < describeList.Count; i++)
        {
            var desc = string.Empty;
            for (int l = 0; l < describeList[i].Length; l++)
            {
                if(describeList[i][l] == '%')
                {
                    desc += rubiDics[j];
                    j++;
                }
                else
                {
                    desc += describeList[i][l];
                }
            }
            describeList[i] = desc;
        }

        for (int i = 0; i < describeList.Count; i++)
        {
            var replace = System.Text.RegularExpressions.Regex.Replace(describeList[i], @"\$", "</rubi>");
            describeList[i] = replace;
        }

        // Only the first five chunks get a label; any later ones are not shown.
        for (int i = 0; i < describeList.Count && i < 5; i++)
        {
            GetScript<CommonTalkLab>("Lab_word0" + (i + 1)).SetTalkText(describeList[i]);
        }
    }

    private List<string> GetRubiList(string line)
    {
        var ret = new List<string>();
        for (var m = System.Text.RegularExpressions.Regex.Match(line, "<rubi=+.*?>"); m.Success; m = m.NextMatch())
        {
            // The pattern has no capture groups, so Groups holds only the whole match and each tag
            // is added once.
            foreach(var match in m.Groups)
            {
                ret.Add(match.ToString());
            }
        }
        return ret;
    }

    public void ClearWord()
    {
        GetScript<CommonTalkLab>("Lab_wordname01").Init();

        GetScript<CommonTalkLab>("Lab_word01").Init();
        GetScript<CommonTalkLab>("Lab_word02").Init();
        GetScript<CommonTalkLab>("Lab_word03").Init();
        GetScript<CommonTalkLab>("Lab_word04").Init();
        GetScript<CommonTalkLab>("Lab_word05").Init();

        // Hides the slot found under this object's name; SetWord shows it again.
        GetScript<Glossary_ListItem>(name).gameObject.SetActive(false);
    }

}
