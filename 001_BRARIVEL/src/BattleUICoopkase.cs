/*
 * Displays a join notice containing the given co-op player's name.
 */
using UnityEngine;

public class BattleUICoopkase : MonoBehaviour {

	public UILabel UICoopkase = null;

	public void SetUIText(string CoopUserName)
	{
		UICoopkase.text = "プレイヤー" + CoopUserName + "が参戦しました。";
	}
}
