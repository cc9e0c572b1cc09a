/*
 * Holds the tunable numbers for co-op play, read from a JSON text resource. LoadCoopParam must be
 * called before any field is read, because every field starts at its default of 0. The resource is
 * a list of records. The TAG of each record names the field to set, and its INT string holds the
 * value. Tags with no matching case are ignored. A field whose tag never appears keeps its
 * previous value.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class CoopParam
{
	/// <summary>
	/// This field, COOP_BLOCK_CONT_PARAM and COOP_CONQ_HIGHLANDS_BONUS are the only floats. They
	/// are parsed with Util.GetFloat, and the rest are parsed with Util.GetIntToString.
	/// </summary>
	public float COOP_ATTACK_CONT_PARAM;

	public float COOP_BLOCK_CONT_PARAM;

	public int COOP_MAJIN_KILL_CONT;

	public int COOP_WEAPON_KILL_CONT;

	public int COOP_RENGEKI_CONT;

	public int COOP_FIRST_WIN_CONT;

	public int COOP_BATTLE_START_CONT;

	public int COOP_BATTLE_SUPPORT_CONT;

	public int COOP_CONQ_HOME_CONT;

	public int COOP_CONQ_BASE_CONT;

	public int COOP_CONQ_COMMUNICATION_BASE_CONT;

	public int COOP_CONQ_CROSSLINK_BASE_CONT;

	public int COOP_CONQ_SUPPLY_BASE_CONT;

	public int COOP_CONQ_FIELD_ARTILLERY_BASE_CONT;

	public float COOP_CONQ_HIGHLANDS_BONUS;

	/// <summary>
	/// The six thresholds and the six corrections below are loaded independently; this class does
	/// not pair them.
	/// </summary>
	public int COOP_CONT_TH_01;

	public int COOP_CONT_TH_02;

	public int COOP_CONT_TH_03;

	public int COOP_CONT_TH_04;

	public int COOP_CONT_TH_05;

	public int COOP_CONT_TH_06;

	public int COOP_CONT_CORRECTION_01;

	public int COOP_CONT_CORRECTION_02;

	public int COOP_CONT_CORRECTION_03;

	public int COOP_CONT_CORRECTION_04;

	public int COOP_CONT_CORRECTION_05;

	public int COOP_CONT_CORRECTION_06;

	/// <summary>
	/// Each call overwrites only the fields whose tags appear in the resource. If a tag appears
	/// twice, the later record wins.
	/// </summary>
	public void LoadCoopParam()
	{
		string path = "Data/Parameter/Coop_Parameter";
		// If the resource is missing, Resources.Load returns null and reading its text throws.
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		// The top level must be a JSON array of objects, or the casts here and in the loop throw.
		IList list = (IList)Json.Deserialize(textAsset.text);
		foreach (IDictionary item in list)
		{
			// The cast requires TAG to be a JSON string.
			string text = (string)item["TAG"];
			switch (text)
			{
			case "COOP_ATTACK_CONT_PARAM":
				// The value is read from the INT key even for float fields, and it must be stored
				// as a JSON string, because a JSON number would fail the string cast.
				COOP_ATTACK_CONT_PARAM = Util.GetFloat((string)item["INT"], 0f);
				break;
			case "COOP_BLOCK_CONT_PARAM":
				COOP_BLOCK_CONT_PARAM = Util.GetFloat((string)item["INT"], 0f);
				break;
			case "COOP_MAJIN_KILL_CONT":
				// Each parse call passes 0 as its second argument.
				COOP_MAJIN_KILL_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_WEAPON_KILL_CONT":
				COOP_WEAPON_KILL_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_RENGEKI_CONT":
				COOP_RENGEKI_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_FIRST_WIN_CONT":
				COOP_FIRST_WIN_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_BATTLE_START_CONT":
				COOP_BATTLE_START_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_BATTLE_SUPPORT_CONT":
				COOP_BATTLE_SUPPORT_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_HOME_CONT":
				COOP_CONQ_HOME_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_BASE_CONT":
				COOP_CONQ_BASE_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_COMMUNICATION_BASE_CONT":
				COOP_CONQ_COMMUNICATION_BASE_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_CROSSLINK_BASE_CONT":
				COOP_CONQ_CROSSLINK_BASE_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_SUPPLY_BASE_CONT":
				COOP_CONQ_SUPPLY_BASE_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_FIELD_ARTILLERY_BASE_CONT":
				COOP_CONQ_FIELD_ARTILLERY_BASE_CONT = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONQ_HIGHLANDS_BONUS":
				COOP_CONQ_HIGHLANDS_BONUS = Util.GetFloat((string)item["INT"], 0f);
				break;
			case "COOP_CONT_TH_01":
				COOP_CONT_TH_01 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_TH_02":
				COOP_CONT_TH_02 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_TH_03":
				COOP_CONT_TH_03 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_TH_04":
				COOP_CONT_TH_04 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_TH_05":
				COOP_CONT_TH_05 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_TH_06":
				COOP_CONT_TH_06 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_01":
				COOP_CONT_CORRECTION_01 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_02":
				COOP_CONT_CORRECTION_02 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_03":
				COOP_CONT_CORRECTION_03 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_04":
				COOP_CONT_CORRECTION_04 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_05":
				COOP_CONT_CORRECTION_05 = Util.GetIntToString((string)item["INT"], 0);
				break;
			case "COOP_CONT_CORRECTION_06":
				COOP_CONT_CORRECTION_06 = Util.GetIntToString((string)item["INT"], 0);
				break;
			}
		}
	}
}
