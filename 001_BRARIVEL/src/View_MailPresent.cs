/*
 * Shows the present box. It builds one row per present in the cached present response, opens a
 * single present on a tap, and opens all presents through the accept button. Each open runs a
 * network coroutine with input locked. It then checks the cached GET response for empty or partial
 * results, updates the rows and the "count/limit" label, and shows a popup listing what was
 * received. Counts always come from the grid's active children, not from the response, so a row
 * must be deactivated or detached before it stops counting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public class View_MailPresent : UIBase
{
	//プレゼントボックスの受取制限数
	private int m_itemLimit = 0;
    public void Init()
    {
        CreatePresentTable();

        EventDelegate.Add(GetScript<UIButton>("Btn_accept").onClick,() =>
        {
            DidTapAccept();
        });
    }

    //プレゼントテーブルを作成
    private void CreatePresentTable()
    {
        // Rows come from the PRESENT response already cached by NetworkManager; no request is made
        // here.
        ResPresent present = BRARIVEL.Net.NetworkManager.ResponseCache.PRESENT;

        int length = present.LIST.Length;

		// The limit is shown in the count label and is also passed to the multi-open request.
		m_itemLimit = present.LIMIT;

        for (int i = 0; i < length;i++) {
            GameObject instance = InstantiatePrefab(GetScript<UIGrid> ("present_list_grid").gameObject, "ListItem_MailPresent");
            ListItem_MailPresent item = instance.GetComponent<ListItem_MailPresent>();
			item.Init(present.LIST [i], DidTapMailPresent);
        }

        Screen_Mail.SharedInstance.SetNotDisplayParcel(length == 0);

        GetScript<UIGrid>("present_list_grid").repositionNow = true;
        GetScript<UIScrollView>("present_scroll_view").ResetPosition();

		GetScript<UILabel>("lab_count").text = length + "/" + m_itemLimit;


        // The count is taken from the grid's active children, so the rows just added enable the
        // button.
        GetScript<UIButton>("Btn_accept").isEnabled = !(0 == GetPresentNumber());
    }

    //一括受取ボタンを押した時
    private void DidTapAccept()
    {
        if( 0 == GetPresentNumber() )
        {
            return;
        }
        PopupYN popup = PopupManager.Create<PopupYN>("PopupYN");
        popup.Init(Localization.Get("MAIL_PRESENT_ALL_GET"), () =>
            {
                //はいを選択した場合
                StartCoroutine(OpenPresents());
            }, () =>
            {
                //何もしない
            });

    }

	/**
	 * プレゼント一括受け取り
	 */
    private IEnumerator OpenPresents(int[] excl = null)
    {
        //操作不可能状態にする
        LockInputManager.SharedInstance.IsLock = true;
   
		// The request runs as a nested coroutine, and its last yielded value is read as the
		// success flag; anything other than a boxed bool would throw here.
		IEnumerator coroutine = APIHelper.ReqPresentOpenMulti(m_itemLimit,excl);
		yield return StartCoroutine (coroutine);
		bool bRes = (bool)coroutine.Current;
		
		// On failure, input is unlocked and the list is left as it was.
		if(bRes == false)
		{
			//何もしない
			LockInputManager.SharedInstance.IsLock = false;
			yield break;
		}

		// If nothing at all was received, input is unlocked only when the popup is closed, and the
		// list is not rebuilt.
		if (GetNothing() == true) {
			PopupOK popup = PopupManager.Create<PopupOK> ("PopupOK");
			popup.Init (Localization.Get ("MAIL_PRESENT_CANT_ALL_GET"), () => {
				LockInputManager.SharedInstance.IsLock = false;
			}, true);
			yield break;
		}

		//プレゼントを受け取れているかどうか
		if( GetPresentPartially() ){
			// A non-empty PRESENT list after the request means some presents were left; the
			// received-items popup opens after this notice is closed.
			PopupOK popup = PopupManager.Create<PopupOK> ("PopupOK");
			popup.Init (Localization.Get("MAIL_PRESENT_CANT_ALL_GET"), () => {
				ShowPopup(GetPresentName());

			}, true);
		}else{
			ShowPopup(GetPresentName());
		}

        foreach (Transform p in GetScript<UIGrid>("present_list_grid").transform)
        {
            if (p != null)
            {
                Destroy(p.gameObject);
            }
        }
        // Destroy takes effect at the end of the frame, so the old rows are detached at once to
        // keep them out of the rebuilt grid and its count.
        GetScript<UIGrid>("present_list_grid").transform.DetachChildren();
        CreatePresentTable();
        // The label is rewritten from the grid count after the rebuild.
        GetScript<UILabel>("lab_count").text = GetPresentNumber().ToString() + "/" + m_itemLimit;
        Screen_Mail.SharedInstance.SetNotDisplayParcel(0 == GetPresentNumber());

		//リロード
		Screen_Mail.SharedInstance.UpdateView();

        //操作できる状態にする
        LockInputManager.SharedInstance.IsLock = false;
    }

    //メールを開くときに呼ばれる
    private void DidTapMailPresent(ListItem_MailPresent item)
    {
		StartCoroutine(OpenPresent(item.presentId));        
    }

	//受け取ったもの全て空かどうかを判定する
	private bool GetNothing()
	{
		bool bflag = false;

		ResGet get = NetworkManager.ResponseCache.GET;

		// This is true only if all seven categories of the GET response are empty.
		bflag = (get.DEMON.Length == 0 && 
		         get.ITEM.Length == 0 &&
		         get.JUNK.Length == 0 && 
		         get.MATERIAL.Length == 0 &&
		         get.PARTS.Length == 0 && 
		         get.PRESENT.Length == 0 &&
		         get.WEAPON.Length == 0);

		return bflag;
	}

	//プレゼントを受け取れているかのチェック
	private bool GetPresentPartially (){

		ResPresent present = NetworkManager.ResponseCache.PRESENT;

		// PRESENT here is read after the request, so any remaining entry counts as a partial
		// receive.
		return !(0 == present.LIST.Length );
	}

    //プレゼントを開く処理
    private IEnumerator OpenPresent(int presentId)
    {
        //操作不可能状態にする
        LockInputManager.SharedInstance.IsLock = true;

        IEnumerator coroutine = APIHelper.ReqPresentOpen(presentId);
        yield return StartCoroutine(coroutine);
        bool bRes = (bool)coroutine.Current;

        if (bRes == false)
        {
            //何もしない
            LockInputManager.SharedInstance.IsLock = false;
            yield break;
        }

		//もらえたものが全てからだった時
		if( GetNothing() == true )
		{
			PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
			// This popup has no callback, so input is unlocked straight away.
			popup.Init(Localization.Get("MAIL_PRESENT_CANT_GET"),null, true);

			//操作できる状態にする
			LockInputManager.SharedInstance.IsLock = false;

			yield break;
		}

        foreach (Transform p in GetScript<UIGrid>("present_list_grid").transform)
        {
            ListItem_MailPresent present = p.gameObject.GetComponent<ListItem_MailPresent>();
            if (present != null && present.presentId == presentId)
            {
				// The row is deactivated first, so GetPresentNumber, which counts only active
				// children, leaves it out in this same frame.
				p.gameObject.SetActive( false );
                Destroy(p.gameObject);
            }
        }

        ShowPopup(GetPresentName());
        
		GetScript<UIGrid>("present_list_grid").repositionNow = true;

		GetScript<UILabel>("lab_count").text = GetPresentNumber().ToString() + "/" + m_itemLimit;
		Screen_Mail.SharedInstance.SetNotDisplayParcel(0 == GetPresentNumber());

		//リロード
		Screen_Mail.SharedInstance.UpdateView();

        //操作できる状態にする
        LockInputManager.SharedInstance.IsLock = false;
    }

    //プレゼントの個数を算出して返す
    private int GetPresentNumber()
    {
        int number = 0;

        foreach (Transform p in GetScript<UIGrid>("present_list_grid").transform)
        {
			// Rows that are inactive but not yet destroyed are skipped.
			if( p != null && p.gameObject != null && p.gameObject.GetActive() ){
				number++;
			}
        }
        return number;
    }

    /**
    * プレゼントの受取状況をポップアップで表示する
    */
    private void ShowPopup(string[] itemNames)
    {
        PopupShop popup = PopupManager.Create<PopupShop>("PopupShop");
        if (popup != null)
        {
			// Each received entry goes on its own line in the popup.
			popup.Init( string.Join("\n",itemNames), Localization.Get("MAIL_PRESENT_GET"),null );
        }
    }

    /**
     * プレゼント名を配列で返す
     */
	private string[] GetPresentName()
	{
		// Maps display name to a count string such as "3体". The same name across categories shares
		// one entry, whose count is read whatever unit it carries.
		Dictionary<string,string> positionDictionary = new Dictionary<string, string> ();

		ResGet get = NetworkManager.ResponseCache.GET;

		foreach( ResGet.GetCatalogItem info in get.DEMON ){

			string name = MasterDataManager.SharedInstance.Cache.DEMON.GetListDataFromCN(info.CN).NAME.RemoveTag();
			if( positionDictionary.ContainsKey( name ) ){
				// Demons are processed first, so any entry found here is still a "N体" count and
				// splitting on 体 reads the number.
				int num = int.Parse( positionDictionary[name].Split('体')[0] );
				positionDictionary[name] = (num + 1).ToString() + "体";
			}else{
				positionDictionary[name] = "1体";
			}
		}

		foreach( ResGet.GetCatalogItem info in  get.WEAPON ){
			string name = MasterDataManager.SharedInstance.Cache.WEAPON.GetListDataFromCN(info.CN).NAME.RemoveTag();

			WeaponData weaponData = new WeaponData(info.CN);
			char unit = weaponData.Unit;

			if( positionDictionary.ContainsKey( name ) ){
				// If the stored entry is "1X", ParseCount gives 1 and the entry becomes "2 X".
				int num = ParseCount( positionDictionary[name] );
				// Unlike the first entry, this adds a space before the unit. ParseCount reads only
				// the number before it.
				positionDictionary[name] = (num + 1).ToString() + " " +  unit;
			}else{
				positionDictionary[name] = "1" + unit;
			}
		}

		foreach( ResGet.GetItem info in get.ITEM ){
			string name = MasterDataManager.SharedInstance.Cache.ITEM.GetListDataFromCN (info.CN).NAME.RemoveTag ();

			char unit = '個';
			// Two catalogue numbers use their own unit characters, and every other item uses 個.
			if(info.CN == 30003/*功績*/){
				unit = '功';
			}else if( info.CN == 30004/*円*/ ){
				unit = '圓';
			}else{

			}

			if( positionDictionary.ContainsKey( name ) ){
				int num = ParseCount( positionDictionary[name] );
				// Items add COUNT, not 1; for example, a stored "3個" with COUNT 2 becomes "5個".
				positionDictionary[name] = (num + info.COUNT).ToString() + unit;
			}else{
				positionDictionary[name] = info.COUNT.ToString() + unit;
			}
		}

		foreach( ResGet.GetCatalogItem info in get.JUNK ){
			string name = MasterDataManager.SharedInstance.Cache.JUNK.GetListDataFromCN (info.CN).NAME.RemoveTag ();
			if( positionDictionary.ContainsKey( name ) ){
				int num = ParseCount( positionDictionary[name] );
				positionDictionary[name] = (num + 1).ToString() + "個";
			}else{
				positionDictionary[name] = "1個";
			}
		}

		foreach( ResGet.GetCatalogItem info in get.MATERIAL ){
			string name = MasterDataManager.SharedInstance.Cache.MATERIAL.GetListDataFromCN (info.CN).NAME.RemoveTag();
			if( positionDictionary.ContainsKey( name ) ){
				int num = ParseCount( positionDictionary[name] );
				positionDictionary[name] = (num + 1).ToString() + "個";
			}else{
				positionDictionary[name] = "1個";
			}
		}


		foreach( ResGet.GetCatalogItem info in get.PARTS ){
			// Part names are looked up through the DEMON cache's parts table.
			string name = MasterDataManager.SharedInstance.Cache.DEMON.GetPartsDataFromCN (info.CN).NAME.RemoveTag();
			if( positionDictionary.ContainsKey( name ) ){
				int num = ParseCount( positionDictionary[name] );
				positionDictionary[name] = (num + 1).ToString() + "個";
			}else{
				positionDictionary[name] = "1個";
			}
		}


		List<string> presentNameList = new List<string> ();

		foreach( string name in positionDictionary.Keys ){
			// Each line is a name, a space and its count string, for example "name 2個".
			presentNameList.Add(name + " " + positionDictionary[name]);
		}

		return presentNameList.ToArray();
    }

	// Reads the leading number of a count string, whatever unit follows it.
	private int ParseCount(string count)
	{
		int i = 0;
		while( i < count.Length && char.IsDigit( count[i] ) ){
			i++;
		}
		// Only leading digits are kept, so "12 X" gives 12; a string with no leading digit makes
		// int.Parse throw.
		return int.Parse( count.Substring( 0, i ) );
	}
}
