/*
 * Describes one mission, read by GetData from a text resource of comma-separated key and value
 * lines. Keys that are absent leave their fields at the struct defaults, and unknown keys are
 * skipped.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public struct SMissionData {
	public int MissionId;						// 任務ID
	public GameDefine.EMissionType MissionType;	// 任務タイプ
	public GameDefine.ERosenType RosenType;		// 路線タイプ
	public int AreaID;							// 場所
	public int Issue;							// 号
	/// <summary>
	/// Marshalled as a fixed inline buffer of 32 characters.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string MissionName;	// 任務名
	public int Difficulty;						// 難易度
	public int Fare;							// 運賃
	public int Year;							// 年
	public int Month;							// 月
	public int Day;								// 日
	public int Hour;							// 時
	public int EventStageNum;					// イベント ステージ数

	public static SMissionData GetData(int missionID)
	{
		SMissionData data = new SMissionData();
		data.MissionId = missionID;
		// The ID is zero-padded to four digits, so 12 becomes Data/Mission/0012, loaded from a
		// Resources folder without an extension.
		string filename = "Data/Mission/" + missionID.ToString("D4");
		// The resource must exist as a TextAsset, since txt.text is read next.
		TextAsset txt = Resources.Load(filename) as TextAsset;

		// Trim drops trailing blank lines so none are parsed. Lines must be separated by CRLF,
		// because that is the only separator given.
		string[] lines = txt.text.Trim().Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
		foreach (string line in lines) {
			string[] cols = line.Split(',');
			switch (cols[0]) {
			// Each value goes to a Util helper together with its fallback: eTokumu, ON_GROUND or
			// 0.
			case "任務タイプ": data.MissionType = Util.GetEnum<GameDefine.EMissionType>(cols[1], GameDefine.EMissionType.eTokumu); break;
			case "路線タイプ": data.RosenType = Util.GetEnum<GameDefine.ERosenType>(cols[1], GameDefine.ERosenType.ON_GROUND); break;
			case "場所": data.AreaID = Util.GetIntToString(cols[1], 0); break;
			case "號": data.Issue = Util.GetIntToString(cols[1], 0); break;
			case "任務名": data.MissionName = cols[1]; break;
			case "難易度": data.Difficulty = Util.GetIntToString(cols[1], 0); break;
			case "運賃": data.Fare = Util.GetIntToString(cols[1], 0); break;
			case "年": data.Year = Util.GetIntToString(cols[1], 0); break;
			case "月": data.Month = Util.GetIntToString(cols[1], 0); break;
			case "日": data.Day = Util.GetIntToString(cols[1], 0); break;
			case "時": data.Hour = Util.GetIntToString(cols[1], 0); break;
			case "ステージ数": data.EventStageNum = Util.GetIntToString(cols[1], 0); break;
			default: break;
			}
		}
		return data;
	}

	public override string ToString()
	{
		
		// On a struct, base.ToString gives the type name; MissionType and the date fields are not
		// printed.
		string ret = "[" + base.ToString() + "]\n";
		ret += "MissionId = " + MissionId + "\n";
		ret += "RosenType = " + RosenType + "\n";
		ret += "AreaID = " + AreaID + "\n";
		ret += "Issue = " + Issue + "\n";
		ret += "MissionName = " + MissionName + "\n";
		ret += "Difficulty = " + Difficulty + "\n";
		ret += "Fare = " + Fare + "\n";
		ret += "StageNum = " + EventStageNum + "\n";
		return ret;
	}

}
