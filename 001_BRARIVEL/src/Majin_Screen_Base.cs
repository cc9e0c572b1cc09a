/*
 * Serves as the shared base for the demon screens. It builds the capsule, the main monitor, the
 * per-part monitors and the demon and material scroll lists from prefabs, and keeps the chosen
 * base and material demons. Selecting a demon plays its parts on the "PartsCtrl" model with a
 * spray sound and a replacement effect, pushes its stats to the monitors and highlights it in the
 * matching list. InitMainMonitor and InitPartsMonitor must run before any selection, since
 * SelectBaseMajin and SetMonitor use the monitors without null checks. SetMonitor needs at least
 * five PartsRoot entries for eBiped and eWinged demons.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class Majin_Screen_Base : UIBase
{
    /// <summary>
    /// One parts monitor is created under each root, in array order; SetMonitor addresses them by
    /// index 0 to 4.
    /// </summary>
    public GameObject[] PartsRoot;
    public DemonData BaseMajin { get { return m_baseMajin; } }

    /// <summary>
    /// Set only by SelectBaseMajin; null means no base demon is chosen.
    /// </summary>
    public DemonData m_baseMajin { get; private set; }
    /// <summary>
    /// Set by SelectMaterialMajin and cleared when InitMaterialListLimitbreak opens its list.
    /// </summary>
    public DemonData m_materialMajin { get; private set; }

    public Majin_ScrollView_Majin m_majinList { get; private set; }
    public Majin_ScrollView_Material m_materialList { get; private set; }
    public MajinCapsule m_capsule { get; private set; }
    public Majin_View_MainMonitor m_mainMonitor { get; private set; }
    public Majin_View_PartsMonitor[] m_partsMonitor { get; private set; }

    public void InitCapsule()
    {
        m_capsule = this.InstantiatePrefab(gameObject, "Majin_View_Capsule").GetComponent<MajinCapsule>();
        m_capsule.PlayAnim("capsule_Idling", null);
    }

    public void InitMainMonitor(string name)
    {
        m_mainMonitor = this.InstantiatePrefab(gameObject, "Majin_View_MainMonitor").GetComponent<Majin_View_MainMonitor>();
        m_mainMonitor.LabelName = name;
    }

    public void InitPartsMonitor()
    {
        m_partsMonitor = new Majin_View_PartsMonitor[PartsRoot.Length];
        for (int i = 0; i < PartsRoot.Length; ++i)
        {
            m_partsMonitor[i] = this.InstantiatePrefab(PartsRoot[i], "Majin_View_PartsMonitor").GetComponent<Majin_View_PartsMonitor>();
        }
    }

    /// <summary>
    /// Replaces any existing demon list; the old one is destroyed at once, not animated out.
    /// didListup decides for each demon whether it is listed, and null lists all of them.
    /// </summary>
    public void InitMajinList(Action<Majin_ListItem_Majin> didTapItem = null, Func<DemonData, bool> didListup = null)
    {
        if (m_majinList != null)
        {
            Destroy(m_majinList.gameObject);
        }
        m_majinList = this.InstantiatePrefab(gameObject, "Majin_ScrollView_Majin").GetComponent<Majin_ScrollView_Majin>();
        m_majinList.Init(didTapItem, didListup);
    }

    /// <summary>
    /// Destroys any previous material list, whichever prefab built it, before instantiating the
    /// plain material prefab.
    /// </summary>
    public void InitMaterialList(Action<Majin_ListItem_Material> didTapItem, Action didTapClose)
    {
        if (m_materialList != null)
        {
            Destroy(m_materialList.gameObject);
        }
        m_materialList = this.InstantiatePrefab(gameObject, "Majin_ScrollView_Material").GetComponent<Majin_ScrollView_Material>();
        m_materialList.Init(didTapItem, didTapClose);
    }

    /// <summary>
    /// Uses the same component type as the material list but a different prefab, filled with other
    /// demons that share the given demon's CN. It also puts the main monitor into
    /// material-selection mode when one exists and forgets any earlier material pick.
    /// </summary>
    public void InitMaterialListLimitbreak(DemonData demon, Action<Majin_ListItem_Majin> didTapItem, Action didTapClose)
    {
        if (m_materialList != null)
        {
            Destroy(m_materialList.gameObject);
        }
        m_materialList = this.InstantiatePrefab(gameObject, "MajinLimitbreak_ScrollView_Material").GetComponent<Majin_ScrollView_Material>();
        m_materialList.InitLimitbreak(demon, didTapItem, didTapClose);

        if (m_mainMonitor != null)
        {
            m_mainMonitor.SelectMaterialMajinMode();
        }

        m_materialMajin = null;
    }

    /// <summary>
    /// Remove animates the list out and destroys it later, so the reference is dropped now. A
    /// following Init then builds a fresh list without touching the closing one.
    /// </summary>
    public void RemoveMaterialList()
    {
        if (m_materialList == null)
        {
            return;
        }
        m_materialList.Remove();
        m_materialList = null;
    }

    /// <summary>
    /// With null, resets the monitor to base-selection mode and the parts model to its initial
    /// parts, then stops. Otherwise it resets the model rotation and plays the demon's parts. bPlay
    /// false only silences the completion sound and effect; the parts still change.
    /// </summary>
    public void SelectBaseMajin(DemonData majin, bool bPlay = true )
    {
        m_baseMajin = majin;

        if (majin == null)
        {
            m_mainMonitor.SelectBaseMajinMode();
            GetScript<MajinModelCtrlCapsule>("PartsCtrl").InitParts();
            return;
        }

        GetScript<MajinModelView>("MajinModelView").Rotation = MajinModelView.DefaultRotation;
        GetScript<MajinModelCtrlCapsule>("PartsCtrl").PlayMajinParts(m_baseMajin, "2DUI", () =>
        {
            if( bPlay == false )
            {
                return;
            }
            Sound_Manager.SE.PlaySE(ESEKind.eSPRAY);
            // Turning the effect object off and then on runs its activation again, so each
            // selection triggers it anew.
            var ps = GetScript<ParticleSystem>("fx_majin_replacement").gameObject;
            if (ps != null)
            {
                ps.SetActive(false);
                ps.SetActive(true);
            }
        });

        SetMonitor(m_baseMajin);
        if (m_majinList != null)
        {
            m_majinList.SetActiveMajin(m_baseMajin);
        }
    }

    /// <summary>
    /// Works like SelectBaseMajin for the material demon. It always plays the sound and effect,
    /// shows the material demon's values on the monitors, and highlights the pick in the material
    /// list instead of the demon list.
    /// </summary>
    public void SelectMaterialMajin(DemonData majin)
    {
        m_materialMajin = majin;
        GetScript<MajinModelCtrlCapsule>("PartsCtrl").PlayMajinParts(m_materialMajin, "2DUI", () =>
        {
            Sound_Manager.SE.PlaySE(ESEKind.eSPRAY);
            var ps = GetScript<ParticleSystem>("fx_majin_replacement").gameObject;
            if (ps != null)
            {
                ps.SetActive(false);
                ps.SetActive(true);
            }
        });

        SetMonitor(m_materialMajin);
        if (m_materialList != null)
        {
            m_materialList.SetActiveMajin(m_materialMajin);
        }
    }

    /// <summary>
    /// First resets every parts monitor with Init(), then gives a part only to the slots the demon
    /// type uses. eBiped uses slots 0, 1, 2 and 4; e4Legged uses 0, 1 and 2; eWinged uses 0 to 4.
    /// Any other type leaves all slots reset.
    /// </summary>
    public void SetMonitor(DemonData majin, bool bNowLevelUp = false)
    {
        m_mainMonitor.SetBaseMajin(majin, bNowLevelUp);

        for (int i = 0; i < m_partsMonitor.Length; ++i)
        {
            m_partsMonitor[i].Init();
        }

        switch (majin.Type)
        {
            case GameDefine.EMajinType.eBiped:
                m_partsMonitor[0].Init(majin, GameDefine.EMajinPart.eLeftArm);
                m_partsMonitor[1].Init(majin, GameDefine.EMajinPart.eRightArm);
                m_partsMonitor[2].Init(majin, GameDefine.EMajinPart.eBody);
                m_partsMonitor[4].Init(majin, GameDefine.EMajinPart.eLeg);
                break;

            case GameDefine.EMajinType.e4Legged:
                m_partsMonitor[0].Init(majin, GameDefine.EMajinPart.eFrontFoot);
                m_partsMonitor[1].Init(majin, GameDefine.EMajinPart.eHindFoot);
                m_partsMonitor[2].Init(majin, GameDefine.EMajinPart.eBody);
                break;

            case GameDefine.EMajinType.eWinged:
                m_partsMonitor[0].Init(majin, GameDefine.EMajinPart.eLeftArm);
                m_partsMonitor[1].Init(majin, GameDefine.EMajinPart.eRightArm);
                m_partsMonitor[2].Init(majin, GameDefine.EMajinPart.eBody);
                m_partsMonitor[3].Init(majin, GameDefine.EMajinPart.eWing);
                m_partsMonitor[4].Init(majin, GameDefine.EMajinPart.eLeg);
                break;
        }
    }

    /// <summary>
    /// Only monitors that are currently displayed get the comparison, so slots left empty by the
    /// type stay blank.
    /// </summary>
    public void SetMonitorDifference(DemonData majin)
    {
        m_mainMonitor.SetDifference(majin);
        for (int i = 0; i < m_partsMonitor.Length; ++i)
        {
            if (m_partsMonitor[i].IsDisp == false)
            {
                continue;
            }
            m_partsMonitor[i].SetDifference(majin);
        }
    }

    /// <summary>
    /// Clears only the main monitor; the parts monitors keep their differences.
    /// </summary>
    public void ClearMonitorDifferenceWithoutParam()
    {
        m_mainMonitor.ClearDifferenceWithoutParam();
    }

    /// <summary>
    /// Clears the main monitor and every parts monitor, whether shown or not.
    /// </summary>
    public void ClearMonitorDifference()
    {
        m_mainMonitor.ClearDifference();
        for (int i = 0; i < m_partsMonitor.Length; ++i)
        {
            m_partsMonitor[i].ClearDifference();
        }
    }
}
