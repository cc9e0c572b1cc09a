/*
 * Static helpers that turn each quest in the cached master data into a MissionInfo and filter the
 * list by its flags. GetAllAkahuda keeps akahuda quests that are opened and unlocked.
 * GetNewAkahuda also requires them to be uncleared and on a first try. GetEndAkahuda keeps akahuda
 * quests that are not opened. HasAkahuda adds the GetAllAkahuda count to the ACTV epilogue count.
 * When the master quest table or its LIST is missing, every list comes back empty, not null.
 */
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL.Net.Master;
using BRARIVEL.Net;

// 赤札クエストユーティリティ
public static class Akahuda
{
	// 赤札クエストリストを返します
	public static List<MissionInfo> GetAllAkahuda()
	{
		var _result = new List<MissionInfo>();

		var _questInfo = MasterDataManager.SharedInstance.Cache.QUEST;
		if (_questInfo != null && _questInfo.LIST != null)
		{
			// クエストからクエストデータを作成
			for (var i = 0; i < _questInfo.LIST.Length; i++)
			{
				var qData = new MissionInfo(_questInfo.LIST[i]);
				if (qData.IsAkahuda && qData.IsOpened && qData.IsUnlock)
				{
					// IsFirstTry is filled in only for quests that pass the filter; with no cached
					// QUEST response, every quest counts as a first try.
					qData.IsFirstTry = NetworkManager.ResponseCache.QUEST != null ? NetworkManager.ResponseCache.QUEST.IsFirstTry(qData.CN) : true;

					_result.Add(qData);
				}
			}
		}

		return _result;
	}

	/// <summary>
	/// 未クリアの赤札クエストを時系列順で返す。
	/// </summary>
	/// <returns>The new akahuda.</returns>
	public static List<MissionInfo> GetNewAkahuda()
	{
		var _result = new List<MissionInfo>();

		var _questInfo = MasterDataManager.SharedInstance.Cache.QUEST;
		if (_questInfo != null && _questInfo.LIST != null)
		{
			// クエストからクエストデータを作成
			for (var i = 0; i < _questInfo.LIST.Length; i++)
			{
				var qData = new MissionInfo(_questInfo.LIST[i]);

				// This is set before the filter because the condition reads IsFirstTry; with no
				// cached QUEST response it defaults to true.
				qData.IsFirstTry = NetworkManager.ResponseCache.QUEST != null ? NetworkManager.ResponseCache.QUEST.IsFirstTry(qData.CN) : true;

				if (qData.IsAkahuda && !qData.IsClear && qData.IsOpened && qData.IsUnlock && qData.IsFirstTry)
				{
					_result.Add(qData);
				}
			}
		}

		return _result;
	}

	/// <summary>
	/// 表示する赤札があるか
	/// </summary>
	/// <returns><c>true</c>, if akahuda was hased, <c>false</c> otherwise.</returns>
	public static bool HasAkahuda()
	{
		var questList = GetAllAkahuda();
		List<ResActv.Epilouge> endList = NetworkManager.ResponseCache.ACTV.GetEpilougeList();
		int elemCnt = 0;
		{
			// Either list alone is enough: 0 quests and 1 epilogue give a count of 1, so the
			// result is true.
			elemCnt += questList.Count;
			elemCnt += endList.Count;
		}

		if (elemCnt == 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	public static List<MissionInfo> GetEndAkahuda()
	{
		var _result = new List<MissionInfo>();

		var _questInfo = MasterDataManager.SharedInstance.Cache.QUEST;
		if (_questInfo != null && _questInfo.LIST != null)
		{
			// クエストからクエストデータを作成
			for (var i = 0; i < _questInfo.LIST.Length; i++)
			{
				var qData = new MissionInfo(_questInfo.LIST[i]);
				if (qData.IsAkahuda && !qData.IsOpened)
				{
					_result.Add(qData);
				}
			}
		}

		return _result;
	}

}
