/*
 * Makes the renderers of one majin part pulse with a rim highlight when that part type is the
 * selected one. SetData records the part and copies this component onto each child that has a
 * Renderer. SetSelectType writes one static field that all instances read, and Update animates or
 * resets each rim every frame.
 */
using UnityEngine;
using static GameDefine;

public class MajinBlinkRenderer : MonoBehaviour {



    #region データ
    private UnityEngine.Renderer m_rendTarget;

    private float m_fTimerCount;

    private EMajinPart m_eMyPartsType;

    public static readonly EMajinPart sc_eSelectPartsType_None = EMajinPart.cNum;
    /// <summary>
    /// Shared by all instances; it starts at the none value, so nothing blinks until SetSelectType
    /// is called.
    /// </summary>
    private static EMajinPart m_eSelectPartsType_Now = sc_eSelectPartsType_None;
    private static readonly float sc_fTimerScale = 2.0f;
    #endregion データ

    public void SetData(EMajinPart eType)
    {
        m_eMyPartsType = eType;
        m_rendTarget = gameObject.GetComponent<UnityEngine.Renderer>();

        foreach (Transform trChild in transform)
        {
            if (trChild.gameObject.GetComponent<UnityEngine.Renderer>())
            {
                var target = trChild.gameObject.AddComponent<MajinBlinkRenderer>();
                target.SetData(eType);
            }
        }

        // Removes this component when its own object has no Renderer; Update reads m_rendTarget
        // with no null check.
        if (null == m_rendTarget)
        {
            Destroy(this);
        }
    }

    //静的関数
    public static void SetSelectType(EMajinPart eType)
    {
        m_eSelectPartsType_Now = eType;
    }
    ////////////////////////////////////////

    // Update is called once per frame
    void Update ()
    {
        if (m_eSelectPartsType_Now != m_eMyPartsType)
        {
            // Restores the grey rim only on the first frame after deselection, because the timer
            // is set back to zero here.
            if (0.0f < m_fTimerCount)
            {
                m_fTimerCount = 0.0f;

                m_rendTarget.material.SetColor("_LimColor", new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1.0f));
                m_rendTarget.material.SetFloat("_LimPower", 0.8f);
            }

            return;
        }

        m_fTimerCount += Time.deltaTime * sc_fTimerScale;

        // With the x2 scale the pulse repeats every 0.5 s: after 0.25 s the timer is 0.5, sin is
        // 1, and the power falls to 0.
        float fRimPower = 1.0f - Mathf.Abs(Mathf.Sin(Mathf.PI * m_fTimerCount) * 1);
        
        m_rendTarget.material.SetColor("_LimColor", UnityEngine.Color.white);
        m_rendTarget.material.SetFloat("_LimPower", fRimPower);
    }
}
