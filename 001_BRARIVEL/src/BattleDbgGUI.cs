/*
 * Looks up the BattleMain component on this same GameObject when the component starts.
 */
using UnityEngine;

public class BattleDbgGUI : MonoBehaviour
{
		BattleMain m_battleMain;
        
		// Use this for initialization
		void Start ()
		{
				m_battleMain = this.gameObject.GetComponent<BattleMain> ();
		}

		void OnGUI ()
		{
		}
}
