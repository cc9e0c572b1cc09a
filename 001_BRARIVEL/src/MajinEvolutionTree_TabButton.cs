/*
 * A tab button tied to one demon-parts entry: Init stores the entry and an optional tap callback
 * and registers the click handler. Each tap calls the callback if one is set, then reports a
 * tutorial point.
 */
using UnityEngine;
using BRARIVEL;

public class MajinEvolutionTree_TabButton : UIBase
{
	BRARIVEL.DemonPartsData m_data;
	System.Action<MajinEvolutionTree_TabButton> m_didTap;

	public DemonPartsData DemonPartsData
	{
		get{ return m_data;}
	}

	public bool IsCurrent
	{
		set{GetScript<UIToggle>(name).value = value;}
	}

	public string LabelTabName{
		set{GetScript<UILabel>("Label").text = value;}
	}

	public void Init(BRARIVEL.DemonPartsData data, System.Action<MajinEvolutionTree_TabButton> didTap = null)
	{
		m_data = data;
		m_didTap = didTap;

		EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTapButton);
	}

	void DidTapButton()
	{
		if( m_didTap != null ){
			m_didTap( this );
		}
		
		// This runs on every tap, even when no callback was given.
		TutorialController.UpdatePoint ("MAJIN_EVOLUTION_TAP_TAB");
	}
}
