/*
 * Each frame, shows the remaining game time from PhotonDataBase as mm:ss, or "--:--" when no limit
 * is set, and starts the label's tween once three minutes or less remain.
 */
using UnityEngine;

//マルチプレイ用タイマー
public class Multiplay_Timer : MonoBehaviour {

	[SerializeField]
	public UILabel m_label;
	
	// Update is called once per frame
	void Update () {
	    if( (PhotonDataBase.GetInst() != null) && (m_label != null) )
	    {
            string limitTimeString;

            // 設定されていたらリミット表記しない
            if (PhotonDataBase.GetInst().IsNoLimitTime)
            {
                limitTimeString = "--:--";
                m_label.text = limitTimeString;
            }
            else
            {
                int minutes = 0;
                int seconds = 0;
                float gameLimitTime = PhotonDataBase.GetInst().GetGameLimitTime();
                
                // Example: 185.7 seconds gives 3 minutes and 5 seconds, shown as "03:05"; the
                // fraction of a second is dropped.
                minutes = (int)(gameLimitTime / 60);
                seconds = (int)(gameLimitTime % 60);

                limitTimeString = minutes.ToString("D2") + ":" + seconds.ToString("D2");
                m_label.text = limitTimeString;
                // Minutes of 2 or less means under 180 seconds left; the tween is enabled once,
                // and nothing here turns it off.
                if (minutes <= 2)
                {
                    UITweener uiTweener = m_label.GetComponent<UITweener>();
                    if (uiTweener != null && !uiTweener.enabled)
                    {
                        uiTweener.enabled = true;
                    }
                }
            }
	    }
	}
}
