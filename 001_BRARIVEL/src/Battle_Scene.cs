/*
 * Sets up the battle scene. Awake keeps a single instance, clears the cached bonus response and
 * reports the battle start to the tutorial. Start then creates the battle screen and charge-attack
 * background prefabs under this object.
 */
using BRARIVEL;
using BRARIVEL.Net;
using UnityEngine;

public class Battle_Scene : UIBase
{
	public static Battle_Scene SharedInstance;
	public GameObject Battle_Screen_Prefab;
	public GameObject Battle_ChargeAttack_Bg_Prefab;

	void Awake ()
	{
		if (SharedInstance != null) {
			Destroy (gameObject);
			return;
		} else {
			SharedInstance = this;
		}

		NetworkManager.ResponseCache.BONUS = null;

		// チュートリアル開始地点が隣接マスの敵を攻撃イベントだった場合表示されなかったのでバトル開始のここでイベント発行をする
		TutorialController.UpdatePoint("BATTLE_START_"+GameStateManager.BattleSetUp);
	}

	// Use this for initialization
	void Start ()
	{
		InstantiatePrefab (this.gameObject, Battle_Screen_Prefab);
		InstantiatePrefab (this.gameObject, Battle_ChargeAttack_Bg_Prefab);
	}
}
