/*
 * Loads sky names from a text asset, one per non-empty line, and serves them through static
 * methods. Each newly awakened instance destroys the previous instance's object, so SharedInstance
 * always points to the latest one. The list is built in Start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 闊滷鐨勭啊瀹氱憲璐屾瓕钖冮仭鑼傝壂
/// 闈炲挤鎭嶏姈鑰匳anager
/// </summary>
public class AdvSkyDefineManager : MonoBehaviour
{
    public static AdvSkyDefineManager SharedInstance;

    /// <summary>
    /// 鑼傛簲锛氯瓖篤偞煐嶏綣恬卞畚鎭嶏悪铨璷所带碘艚唳潯
    /// </summary>
	public TextAsset m_MotionDefine;
    private List<string> m_skyNameList;

    private void Awake() {
        if (SharedInstance != null)
        {
            Destroy(SharedInstance.gameObject);
        }
        SharedInstance = this;
    }

    void Start()
    {
        Init(m_MotionDefine);
    }

    private void Init(TextAsset asset) {
        m_skyNameList = new List<string>();
        // Splitting on both '\n' and '\r' leaves an empty entry for each "\r\n", which the length
        // check drops. Trimming happens after that check, so a line of only spaces is kept as an
        // empty name.
        string[] lines = asset.text.Split(new char[] { '\n', '\r' });
        foreach (string temp in lines) {
            if (temp.Length > 0) {
                m_skyNameList.Add(temp.Trim());
            }
        }
    }

    public static string GetSkyNameByIndex(int idx) {
        // An index at or past the end of the list gives an empty string.
        if (SharedInstance != null && idx < SharedInstance.m_skyNameList.Count) {
            return SharedInstance.m_skyNameList[idx];
        }
        return string.Empty;
    }

    public static List<string> GetSkyNameList() {
        if (SharedInstance != null) {
            // The live list is returned, so changes a caller makes show up in later lookups.
            return SharedInstance.m_skyNameList;
        } else {
            return null;
        }
    }
}
