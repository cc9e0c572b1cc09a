/*
 * Wraps each server request in a coroutine: every method builds one request object
 * (ReqCommon(ReqBase[]) takes a batch instead), copies its arguments into the request's fields,
 * hooks OnFinishEvent to record the error flag, and passes the request to
 * NetworkManager.ConnectBy. It then yields null each frame while NetworkManager.IsExec is true.
 * Its last yielded value is a bool that is true on success, so a caller driving the enumerator
 * reads Current after the wait to learn the outcome. Most finish handlers also release
 * LockInputManager's input lock, and the exceptions are noted on those methods. Calls share no
 * state beyond NetworkManager and LockInputManager.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using Terminology = BRARIVEL.Net.Classes.Terminology;
using Shop = BRARIVEL.Net.Classes.Shop;
using System.Collections.Generic;
public static class APIHelper{
	/// <summary>
	/// Generic form for requests that need no parameters, so T is built with its parameterless
	/// constructor. The input lock is released in the finish handler only when lockFlag is true, so
	/// a caller passing false keeps whatever lock state it set.
	/// </summary>
	public static IEnumerator ReqCommon<T>(bool lockFlag = false) where T : ReqBase, new()
	{
		bool bError = false;
		ReqBase req = new T();
		req.OnFinishEvent += delegate(bool isErr) {
			bError = isErr;
			if(lockFlag){
				LockInputManager.SharedInstance.IsLock = false;
			}
		};
		NetworkManager.ConnectBy(req);
		// The wait ends when the manager-wide IsExec flag drops, not when this request's own
		// handler fires. bError holds whatever the handler recorded by then, and stays false if
		// the handler never ran.
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	
	/// <summary>
	/// Sends several requests in one ConnectBy call and reports success only if none of them
	/// failed. This overload never touches the input lock.
	/// </summary>
	public static IEnumerator ReqCommon(ReqBase[] apis)
	{
		bool isError = false;
		for(int i = 0; i < apis.Length; ++i)
		{
			apis[i].OnFinishEvent += delegate(bool isErr) 
			{
				// Errors accumulate with OR, so a later success cannot clear an earlier failure:
				// three requests finishing false, true, false give a result of false. If no
				// handler reports an error, the result stays true.
				isError = isError || isErr;
			};
		}
		NetworkManager.ConnectBy(apis);
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}

	public static IEnumerator QuestGiveUp(MissionInfo mi)
	{
		bool isError = false;
		ReqBase api = null;

		// IsAkahuda picks which give-up request type is sent. Both types carry the same QUEST_CN,
		// taken from mi.CN, so mi must not be null.
		if(mi.IsAkahuda)
		{
			api = new ReqIndepQuestGiveUp();
			((ReqIndepQuestGiveUp)api).QUEST_CN = mi.CN;
		}
		else
		{
			api = new ReqQuestQuestGiveUp();
			((ReqQuestQuestGiveUp)api).QUEST_CN = mi.CN;
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	
	public static IEnumerator ReqIndepQuestStart(int cn)
	{
		bool isError = false;
		ReqIndepQuestStart api = new ReqIndepQuestStart();
		api.QUEST_CN = cn;
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}

	public static IEnumerator ReqUserTransfer(string input)
	{
		bool isError = false;
		ReqUserTransfer api = new ReqUserTransfer();
		api.TRS_ID = input;
		// Besides the entered TRS_ID, the request carries the account GUID from BRARIVELNetwork
		// and the platform ID from NetSysDefine.
		api.GUID = BRARIVELNetwork.UserAccount.GUID;
		api.PLATFORM = NetSysDefine.PlatformID;
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	
	public static IEnumerator ReqUserNameUpdate(string name)
	{
		bool isError = false;
		ReqUserNameUpdate api = new ReqUserNameUpdate();
		api.HANDLE_NAME = name;
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	
	public static IEnumerator ReqUserOneWordUpdate(string oneword)
	{
		bool isError = false;
		ReqUserOneWordUpdate api = new ReqUserOneWordUpdate();
		api.ONE_WORD = oneword;
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	public static IEnumerator ReqTerminologyRead(int[] p)
	{
		bool isError = false;
		ReqTerminologyRead api = new ReqTerminologyRead();
		// Creates one Terminology.Read per CN, in the order given. An empty array sends an empty
		// READ array, and a null one throws at p.Length.
		api.READ = new Terminology.Read[p.Length];
		for(int i = 0; i < p.Length; ++i)
		{
			api.READ[i] = new Terminology.Read();
			api.READ[i].CN = p[i];
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	public static IEnumerator ReqUserRecoveryAp(int[] item, long[] p = null)
	{
		bool isError = false;
		ReqUserRecoveryAp api = new ReqUserRecoveryAp();
		// Either list may be null, and the matching field is then left unassigned instead of
		// receiving an empty array. Both inputs are copied element by element, so later changes to
		// the caller's arrays do not reach the request.
		if(item != null)
		{
			api.ITEM_LIST = new int[item.Length];
			for(int i = 0; i < item.Length; ++i)
			{
				api.ITEM_LIST[i] = item[i];
			}
		}
		if(p != null)
		{
			api.JUNK_LIST = new long[p.Length];
			for(int i = 0; i < p.Length; ++i)
			{
				api.JUNK_LIST[i] = p[i];
			}
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	public static IEnumerator ReqShopBuy(List<Shop.Buy.List> p)
	{
		bool isError = false;
		ReqShopBuy api = new ReqShopBuy();
		// Each entry is rebuilt as a new Shop.Buy.List with COM_CN, COUNT and USE_ITEM_CN copied,
		// so the request shares no entry objects with the caller's list.
		api.LIST = new Shop.Buy.List[p.Count];
		for(int i = 0; i < p.Count; ++i)
		{
			api.LIST[i] = new Shop.Buy.List();
			api.LIST[i].COM_CN = p[i].COM_CN;
			api.LIST[i].COUNT = p[i].COUNT;
			api.LIST[i].USE_ITEM_CN = p[i].USE_ITEM_CN;
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	//	メール受信（メール削除処理）
	//	int id	メールＩＤ
	public static IEnumerator ReqLetterSend(int id)
	{
		bool bError = false;
		// This overload builds a ReqLetterDelete for LETTER_ID, as the comment above describes.
		// The three-argument overload builds a ReqLetterSend.
		ReqLetterDelete api = new ReqLetterDelete();
		api.LETTER_ID = id;
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	//	メール送信
	//	int id	送信先ＩＤ
	//	string text	本文
	//	string title	タイトル
	public static IEnumerator ReqLetterSend(int id, string text, string title)
	{
		bool bError = false;
		ReqLetterSend api = new ReqLetterSend();
		api.TEXT = text;
		api.TITLE = title;
		api.USER_ID = id;
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};

		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	//	メール開封
	//	int id	メールＩＤ
	public static IEnumerator ReqLetterOpen(int id)
	{
		bool bError = false;
		ReqLetterOpen api = new ReqLetterOpen();
		api.LETTER_ID = id;
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	//	メール一覧取得
	//	なし
	public static IEnumerator ReqLetterList()
	{
		bool bError = false;
		ReqLetterList api = new ReqLetterList();
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	//	プレゼントボックス一覧取得
	//	なし
	public static IEnumerator ReqPresentList()
	{
		bool bError = false;
		ReqPresentList api = new ReqPresentList();
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}

	//	プレゼントボックス開封処理
	//	int プレゼントＩＤ
	public static IEnumerator ReqPresentOpen(int presentId)
	{
		bool bError = false;
		ReqPresentOpen api = new ReqPresentOpen();
		api.PRESENT_ID = presentId;
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	//	プレゼントボックス一括開封処理
	public static IEnumerator ReqPresentOpenMulti(int limit, int[] excl)
	{
		bool bError = false;
		ReqPresentOpenMulti api = new ReqPresentOpenMulti();
		api.LIMIT = limit;
		// A null excl leaves EXCL unassigned; otherwise excl is copied into a fresh array of the
		// same length. LIMIT is passed through unchanged.
		if(excl != null)
		{
			api.EXCL = new int[excl.Length];
			excl.CopyTo(api.EXCL, 0);
		}
		api.OnFinishEvent += delegate(bool isError) {
			bError = isError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);		
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !bError;
	}
	public static IEnumerator ReqPurchaseMaster()
	{
		bool bError = false;
		ReqPurchaseMaster req = new ReqPurchaseMaster();
		// PURCHASE_PLATFORM is a fixed value here, not NetSysDefine.PlatformID as used in
		// ReqUserTransfer.
		req.PURCHASE_PLATFORM = 2;
		req.OnFinishEvent += delegate(bool error)
		{
			bError = error;
			LockInputManager.SharedInstance.IsLock = false;
		};

		NetworkManager.ConnectBy(req);
		while(NetworkManager.IsExec)
		{
			yield return null;
		}

		yield return (!bError);
	}
	// 一次修理
	public static IEnumerator ReqInventoryRepairWeapon(Repair[] rData)
	{
		bool isError = false;
		ReqInventoryRepairWeapon api = new ReqInventoryRepairWeapon();
		// Only WEAPON_ID and ITEM_CN are copied from each Repair, so every other field of the new
		// objects keeps its default.
		api.REPAIR = new Repair[rData.Length];
		for(int i = 0; i < rData.Length; ++i)
		{
			api.REPAIR[i] = new Repair();
			api.REPAIR[i].WEAPON_ID = rData[i].WEAPON_ID;
			api.REPAIR[i].ITEM_CN =  rData[i].ITEM_CN;
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}

	public static IEnumerator ReqInventoryCustodyWeapon(Weapon[] weaponData)
	{
		bool isError = false;
		ReqInventoryCustodyWeapon api = new ReqInventoryCustodyWeapon();
		// Only ID and CUSTODY are copied into each new Weapon, and other fields keep their
		// defaults.
		api.WEAPON = new Weapon[weaponData.Length];
		for (int i = 0; i < weaponData.Length; i++)
		{
			api.WEAPON[i] = new Weapon();
			api.WEAPON[i].ID = weaponData[i].ID;
			api.WEAPON[i].CUSTODY = weaponData[i].CUSTODY;
		}	
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	public static IEnumerator ReqInventoryCreateWeapon(CollectCount[] weaponData)
	{
		bool isError = false;
		ReqInventoryCreateWeapon api = new ReqInventoryCreateWeapon();
		// Only CN and COUNT are copied into each new CollectCount.
		api.WEAPON = new CollectCount[weaponData.Length];
		for (int i = 0; i < weaponData.Length; i++)
		{
			api.WEAPON[i] = new CollectCount();
			api.WEAPON[i].CN = weaponData[i].CN;
			api.WEAPON[i].COUNT = weaponData[i].COUNT;
		}	
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	
	public static IEnumerator ReqInventoryVendWeapon(Weapon[] weaponData)
	{
		bool isError = false;
		ReqInventoryVendWeapon api = new ReqInventoryVendWeapon();
		// Only ID is copied into each new Weapon.
		api.WEAPON = new Weapon[weaponData.Length];
		for (int i = 0; i < weaponData.Length; i++)
		{
			api.WEAPON[i] = new Weapon();
			api.WEAPON[i].ID = weaponData[i].ID;
		}
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
			LockInputManager.SharedInstance.IsLock = false;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
	
	public static IEnumerator ReqInventoryDevelopWeapon(int cn, int adv_cn)
	{
		bool isError = false;
		ReqInventoryDevelopWeapon api = new ReqInventoryDevelopWeapon();
		api.WEAPON_CN = cn;
		api.ADV_WEAPON_CN = adv_cn;
		// Unlike the other single-request methods, this finish handler only records the error and
		// does not release the input lock.
		api.OnFinishEvent += delegate(bool bError)
		{
			isError = bError;
		};
		
		NetworkManager.ConnectBy(api);        
		while (NetworkManager.IsExec)
		{
			yield return null;
		}
		yield return !isError;
	}
}
