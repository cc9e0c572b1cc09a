/*
 * Confirmation popup showing a message and a before/after pair for either the sephira balance or a
 * fixed junk item, then storing the yes/no callbacks and wiring the buttons. Set also writes the
 * needed-AP and AP labels and hides two sets for in-home purchases; SetForButton leaves those
 * labels as they are. Params carries the numbers, two of them derived. Yes and no play a sound,
 * run the callback, then destroy the popup without a further sound.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class PopupYNTokumu02 : UIBase
{
	Action m_didTapYes;
	Action m_didTapNo;
	
	public void Set(string str, Params p, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("Lab_popup").text = str;

		GetScript<UILabel>("PGM_needAP_01").text = p.useAP.ToString();
		GetScript<UILabel>("PGM_AP_02").text = p.AP.ToString();

		// A negative after value hides the after label and shows Label02_husoku instead; the text
		// is still written.
		if (p.buyFlag)
		{
			GetScript<UILabel>("PGM_before_03").text = p.sephiraBefore.ToString();
			GetScript<UILabel>("PGM_after_03").gameObject.SetActive(p.sephiraAfter >= 0);
			GetScript<UILabel>("PGM_after_03").text = p.sephiraAfter.ToString();
			GetScript<UILabel>("Label02_husoku").gameObject.SetActive(p.sephiraAfter < 0);
			
		}
		else
		{
			// Only this branch sets PGM_name_03, using the name of a JunkData built from a fixed
			// CN; in the buyFlag branch that label keeps its prefab text.
			var id = new JunkData (40014);
			GetScript<UILabel>("PGM_name_03").text = id.Name;
			GetScript<UILabel>("PGM_before_03").text = p.coffeeBefore.ToString();
			GetScript<UILabel>("PGM_after_03").gameObject.SetActive(p.coffeeAfter >= 0);
			GetScript<UILabel>("PGM_after_03").text = p.coffeeAfter.ToString();
			GetScript<UILabel>("Label02_husoku").gameObject.SetActive(p.coffeeAfter < 0);
		}

		GetScript<UILabel>("PGM_before_04").text = p.APBefore.ToString();
		GetScript<UILabel>("PGM_after_04").text = p.APAfter.ToString();

        if (p.buyFlagInHome)
        {
            GetScript<Transform>("set_01").gameObject.SetActive(false);
            GetScript<Transform>("set_02").gameObject.SetActive(false);
        }

		m_didTapYes = didTapYes;
        m_didTapNo = didTapNo;
        EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, DidTapYes);
        EventDelegate.Add(GetScript<UIButton>("btn_no").onClick, DidTapNo);
	}

	public void SetForButton (string str, Params p, Action didTapYes = null, Action didTapNo = null)
	{
		GetScript<UILabel>("Lab_popup").text = str;

		if (p.buyFlag)
		{
			GetScript<UILabel>("PGM_before_03").text = p.sephiraBefore.ToString();
			GetScript<UILabel>("PGM_after_03").gameObject.SetActive(p.sephiraAfter >= 0);
			GetScript<UILabel>("PGM_after_03").text = p.sephiraAfter.ToString();
			GetScript<UILabel>("Label02_husoku").gameObject.SetActive(p.sephiraAfter < 0);		
		}
		else
		{
			var id = new JunkData (40014);
			GetScript<UILabel>("PGM_name_03").text = id.Name;
			GetScript<UILabel>("PGM_before_03").text = p.coffeeBefore.ToString();
			GetScript<UILabel>("PGM_after_03").gameObject.SetActive(p.coffeeAfter >= 0);
			GetScript<UILabel>("PGM_after_03").text = p.coffeeAfter.ToString();
			GetScript<UILabel>("Label02_husoku").gameObject.SetActive(p.coffeeAfter < 0);
		}
		
		GetScript<UILabel>("PGM_before_04").text = p.APBefore.ToString();
		GetScript<UILabel>("PGM_after_04").text = p.APAfter.ToString();
		
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("btn_no").onClick, DidTapNo);
	}

	void PopupClose()
	{
		Destroy(gameObject);
	}
	
	void DidTapYes()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eENTER, false, 0.0f);
		if (m_didTapYes != null)
		{
			m_didTapYes();
		}
		PopupClose();
	}
	void DidTapNo()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL, false, 0.0f);
		if (m_didTapNo != null)
		{
			m_didTapNo();
		}
		PopupClose();
	}

	public class Params
	{
		public bool buyFlag = false;
		public bool buyFlagInHome = false;
		public int useAP = 0;
		public int AP = 0;
		public int sephiraBefore = 0;
		public int sephiraAfter = 0;
		/// <summary>
		/// APBefore mirrors AP, so PGM_AP_02 and PGM_before_04 show the same number.
		/// </summary>
		public int APBefore { get { return AP;} }
		public int APAfter = 0;
		public int coffeeBefore = 0;
		/// <summary>
		/// coffeeAfter is always coffeeBefore minus one; e.g. coffeeBefore 0 gives -1, which the
		/// popup shows as a shortage.
		/// </summary>
		public int coffeeAfter { get { return coffeeBefore -1;}}
	}
}
