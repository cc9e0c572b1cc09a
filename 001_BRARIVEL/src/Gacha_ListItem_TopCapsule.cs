/*
 * A capsule at the gacha top that switches between a meat model and a majin model. Awake adds a
 * CircleViewController and starts with the meat model visible. ChangeModelPlay is a coroutine: it
 * plays the out animation of each active model and waits frame by frame until it ends. It then
 * shows the meat model for majinID 0, and otherwise the majin model dressed in that majin's parts.
 */
using UnityEngine;
using System.Collections;
using BRARIVEL;

public class Gacha_ListItem_TopCapsule : UIBase {
	public GameObject[]	RankRoot;

	public GameObject	ModelMeatRoot;
	public GameObject	ModelMajinRoot;

	int			m_index;
	int			m_majinID;

	bool		isCurrent;

	public bool IsCurrent {
		get { return isCurrent; }
		set { isCurrent = value; }
	}

	public int MajinID {
		get { return m_majinID; }
	}

	public int Index {
		get { return m_index; }
	}

	void Awake() {
		var circRot = gameObject.AddComponent<CircleViewController> ();
		ModelMeatRoot.SetActive (true);
		ModelMajinRoot.SetActive (false);
	}


	public void Init (int index) {
		m_index = index;
	}

	/// <summary>
	/// rank selects the one RankRoot entry left active; a rank outside the array hides them all.
	/// </summary>
	public void SetRank(int rank) {
		for(int i = 0; i < RankRoot.Length; i++)	{
			RankRoot[i].SetActive(i == rank);
		}
	}

	IEnumerator ChangeModelPlay (int majinID) {
		if (GetScript<Animation>("01_majin_meat").gameObject.activeSelf) {
			GetScript<Animation>("01_majin_meat").Play ("GachaTop_meat_out");
			while (GetScript<Animation>("01_majin_meat").isPlaying) {
				yield return null;
			}
		}

		if (GetScript<Animation>("02_majin").gameObject.activeSelf ) {
			GetScript<Animation> ("02_majin").Play ("GachaTop_majin_out");
			while (GetScript<Animation>("02_majin").isPlaying) {
				yield return null;
			}
		}

		if (majinID == 0) {
			ModelMeatRoot.SetActive(true);
			ModelMajinRoot.SetActive(false);

			GetScript<Animation>("01_majin_meat").Play ("GachaTop_meat_in");

		} else {
			ModelMeatRoot.SetActive(false);
			ModelMajinRoot.SetActive(true);

			GetScript<Animation> ("02_majin").Play ("GachaTop_majin_in");
			
			Majin majin = Majin.GetMajinDataByTmp (majinID);
			GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts (majin, "BOOKCAPTURE");

			// GetComponentsInChildren with true also reaches inactive children, so every part of
			// the model, hidden ones included, ends up on layer 10.
			foreach(Transform child in GetScript<MajinModelCtrl>("PartsCtrl").GetComponentsInChildren<Transform>(true)) {
				child.gameObject.layer = 10;
			}
		}
	}

}
