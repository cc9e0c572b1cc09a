/*
 * Carries capture draw data whose localScale the model controllers apply to ModelRoot.
 */
using UnityEngine;



public class MajinDrawDataInfo : MonoBehaviour
{
	public MajinCapsuleDrawData m_drawData = null;
}
