/*
 * Shows or hides every co-op object together through SetCoopUI.
 */
using UnityEngine;

public class BattleUIStartAnim : MonoBehaviour
{
	public GameObject[] CoopObj;
	
	public void SetCoopUI(bool flag)
	{
		for(int i=0; i<CoopObj.Length; ++i)
		{
			CoopObj[i].SetActive(flag);
		}
	}
}
