/*
 * Sets the progress bar to the given value and switches two indicator objects depending on which
 * side of 0.5 the value falls.
 */
using UnityEngine;

public class SpotSituationMeter : MonoBehaviour {
    private enum ESituationType
    {
        eDominance,	//優勢
        eBackfoot,	//劣勢

        eNum
    }

    public UIProgressBar m_SituationMeter;	//制限ゲージのゲージ

    /// <summary>
    /// Indexed by ESituationType, so it needs at least two entries: dominance first, backfoot
    /// second.
    /// </summary>
    public GameObject[] m_SituationObj;		//状況によって出すオブジェクトの配列

    public void SetSituationMeter( float MeterValue )
    {
        m_SituationMeter.value = MeterValue;

        //左半分を赤にする(優勢)
        if ( MeterValue < 0.5f )
        {
            m_SituationObj[(int)ESituationType.eDominance].SetActive(true);
            m_SituationObj[(int)ESituationType.eBackfoot].SetActive(false);
        }
        //右半分を赤にする(劣勢)
        else if (MeterValue > 0.5f)
        {
            m_SituationObj[(int)ESituationType.eDominance].SetActive(false);
            m_SituationObj[(int)ESituationType.eBackfoot].SetActive(true);
        }
        //ちょうど半分のとき
        else
        {
            for(int i = 0; i < (int)ESituationType.eNum; ++i)
            {
                m_SituationObj[i].SetActive(false);
            }
        }
    }
}
