using UnityEngine;

/// <summary>
/// バトル演出時に必要なパラメータ
/// </summary>
[System.Serializable]
public class BattleStagingParam
{
	/// <summary>
	/// 演出タイプ（0:出現、1:攻撃）
	/// </summary>
	public Battle3DMain.EStagingType staging;
	/// <summary>
	/// 敵か
	/// </summary>
	public bool isEnemy;
	/// <summary>
	/// 魔神データ
	/// </summary>
	public Majin majinData;
	/// <summary>
	/// 怨霊データ
	/// </summary>
	public BRARIVEL.DemonData demonData;
	/// <summary>
	/// リクエストを開始しているか
	/// </summary>
	public bool request;
	/// <summary>
	/// 攻撃部位
	/// </summary>
	public GameDefine.EMajinPart atkParts = GameDefine.EMajinPart.cNum;
	/// <summary>
	/// タメ攻撃か
	/// </summary>
	public bool isChargeAttack;
}
