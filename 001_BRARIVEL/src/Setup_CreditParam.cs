/*
 * Holds the three wait times, in seconds, that Setup_CreditsManager copies from the loaded credit
 * asset.
 */
using UnityEngine;

public class Setup_CreditParam : MonoBehaviour
{
	public float			m_waitSec_StartWait = 3.0f;
	public float			m_waitSec_MusicWait = 60.0f;
	public float			m_waitSec_LastWait	= 10.0f;
}
