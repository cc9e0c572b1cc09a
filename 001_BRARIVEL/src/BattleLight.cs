/*
 * Keeps the first BattleLight to wake as the static instance; later ones leave it unchanged.
 */
using UnityEngine;

public class BattleLight : MonoBehaviour {
	
	static BattleLight		m_inst = null;

	public static BattleLight Instance {
		get {
			return m_inst;
		}
	}

	void Awake () {
		if (m_inst == null) {
			m_inst = this;
		}
	}
}
