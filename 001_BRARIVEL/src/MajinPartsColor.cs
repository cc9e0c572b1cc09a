/*
 * Holds per-majin colour settings: which source channel feeds red, green and blue, each with a
 * rate.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MajinColorParam
{
	public int majinID = 0;
	public EColor colorToRed = EColor.eRED;
	public EColor colorToGreen = EColor.eGREEN;
	public EColor colorToBlue = EColor.eBLUE;
	public float redRate = 1f;
	public float greenRate = 1f;
	public float blueRate = 1f;
}
public class MajinPartsColor : MonoBehaviour {

	public List<MajinColorParam>	m_colorParam = new List<MajinColorParam>();

	public void SetParam(MajinPartsColor src)
	{
		foreach(MajinColorParam data in src.m_colorParam)
		{
			// Adds the same object references and keeps existing entries, so calling twice
			// duplicates them.
			m_colorParam.Add(data);
		}
	}
}
