/*
 * Forwards a majin to its model controller to play its parts on the "HOLOGRAPHY" layer.
 */
using UnityEngine;

public class MajinDirection : MonoBehaviour
{
	
	public MajinModelCtrl m_majinCtrl;
	
	void Start ()
	{
		
	}

	public void PlayMajinParts(Majin majin)
	{
		m_majinCtrl.PlayMajinParts (majin, "HOLOGRAPHY");
	}
}
