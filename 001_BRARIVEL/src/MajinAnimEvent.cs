/*
 * Forwards animation events, which Unity calls by method name on this object, to the controller
 * set by SetMajinCtrl; set it before any event fires.
 */
using UnityEngine;

public class MajinAnimEvent : MonoBehaviour {

	MajinPartsCtrl m_majinCtrl;
	public void SetMajinCtrl(MajinPartsCtrl majinCtrl)
	{
		m_majinCtrl = majinCtrl;
	}

	void PreAttackEvent(AnimationEvent obj)
	{
		m_majinCtrl.PreAttackEvent(obj);
	}
	void AttackEvent(AnimationEvent obj)
	{
		m_majinCtrl.AttackEvent(obj);
	}
	
	public void VoEvent(AnimationEvent obj)
	{
		m_majinCtrl.VoEvent(obj);
	}
}
