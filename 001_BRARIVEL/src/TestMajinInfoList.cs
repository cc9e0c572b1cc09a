/*
 * Loads majin entries with an id, a name and a body type from a comma-separated text asset into a
 * static instance during Awake; the first instance to wake keeps the slot, and later ones parse
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SMajinInfo
{
    public int m_id;
    public string m_name;
    public GameDefine.EMajinType m_type;
}

public class TestMajinInfoList : MonoBehaviour
{
    private SMajinInfo[] m_MajinInfo;
    public SMajinInfo[] MajinInfo { get { return m_MajinInfo; } }

    public TextAsset m_MajinListText;

    private static TestMajinInfoList m_instance = null;
    public static TestMajinInfoList Instance { get { return m_instance; } }

    // Use this for initialization
    void Awake ()
    {
        if ( m_instance)
        {
            return;
        }

        m_instance = this;

		if ( m_MajinListText != null )
		{
            //テキストから読み込み
            //バイナリにしたかったが、指定が間に合わなかったや・・・・
            string str = m_MajinListText.text.Trim();
            List<SMajinInfo> info = new List<SMajinInfo>();

            // Lines are split on CRLF only, so a file saved with bare LF line ends comes through
            // as one line.
            string[] strs = str.Split( new string[]{ "\r\n" }, StringSplitOptions.None );
            foreach ( string s in strs )
            {
                string[] list = s.Split(',');
                // Lines with fewer than three fields are skipped, and fields after the third are
                // ignored.
                if( list.Length < 3 )
                {
                    continue;
                }

                SMajinInfo data = new SMajinInfo();

                // int.Parse throws on a non-numeric id. For example, 12,Name,飛行 gives id 12 and
                // eWinged, while an unknown type text leaves the enum's default value.
                data.m_id = int.Parse( list[0] );
                data.m_name = list[1];
                switch( list[2] )
                {
                    case "人型":
                        data.m_type = GameDefine.EMajinType.eBiped;
                        break;

                    case "四足":
                        data.m_type = GameDefine.EMajinType.e4Legged;
                        break;

                    case "飛行":
                        data.m_type = GameDefine.EMajinType.eWinged;
                        break;
                }
                info.Add(data);
            }
            m_MajinInfo = info.ToArray();
        }
	}
}
