/*
 * Shows one room member's profile popup in the multiplayer lobby: name, rank, unit count, colour
 * by slot, and a read-only grid of up to 15 deck units. Init must run once per popup, and it
 * claims the static SharedInstance; a second popup destroys itself while one exists, and OnDestroy
 * releases the slot. For the local user, or in PvP, the user's own decks can be paged with the
 * left/right buttons and confirmed. Confirming either writes the deck to the Photon player
 * properties (co-op) or first passes an AP check and then runs the action given to SetAction
 * (PvP). The host also gets a kick button for other members.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/**
 * マルチプレイ協力　ロビー内ユーザ情報表示
 * 
 */
public class View_MultiplayCoopPlayerInfo : UIBase
{
    /// <summary>
    /// Deck numbers are 1-based; UpdateDispMineDeck subtracts 1 to index the cached deck list.
    /// </summary>
    private const int cDeckNoMin = 1;
    private const int cDeckNoMax = 3;
    private int m_CurrentDeckNo = cDeckNoMin;

	public Color player1Color = Color.blue;
	public Color player2Color = Color.yellow;
	public Color player3Color = Color.magenta;
	public Color player4Color = Color.green;

    /// <summary>シングルトン ルームから参照するときはここから</summary>
    public static View_MultiplayCoopPlayerInfo SharedInstance { get; private set; }

    private ScrollListArrowControl arrowControl;
    private UISprite buttonArrowLeftBg;
    private UISprite buttonArrowRightBg;
	
	private UIButton m_DeckSelectLeft;
	private UIButton m_DeckSelectRight;

	private int userId;
	private string m_PlayerName;
	private System.Action m_action;
	private bool bApChecking;

	//PvPデッキ選択パラメータ
	public void Init(
		int index
		, int _userId
		, string playerName
		, int rank
		, int bukou
		, BRARIVEL.Net.ResFriendDeck.Deck frienddeck = null
		, bool bPvP = false
		)
	{
		// Only one popup may exist at a time; the newer one is discarded before it touches any
		// state.
		if( SharedInstance != null ) {
	        Destroy(this.gameObject);
	        return;
	    }

		//Apポップアップを追加
		if( bPvP )
		{
			InstantiatePrefab(gameObject, "View_MultiplayAp");		//Ap確認ポップアップ
		}

	    SharedInstance = this;
		userId = _userId;

        this.arrowControl = GetComponent<ScrollListArrowControl>();
        this.buttonArrowLeftBg = GetScript<UISprite>("Btn_left/Background");
        this.buttonArrowRightBg = GetScript<UISprite>("Btn_right/Background");
        
        UIButton btn_left = GetScript<UIButton>("Btn_left");
        if( btn_left != null ) {
            // RepeatButton calls these methods by name, so renaming the handlers would silently
            // break the arrows.
            RepeatButton repeateLeft = btn_left.gameObject.GetComponentIfNeedAdd<RepeatButton>();
            if (repeateLeft != null) {
                repeateLeft.target = this.gameObject;
                repeateLeft.startFunctionName = "DidTapLeftStart";
                repeateLeft.repeatFunctionName = "DidTapLeftRepeat";
            }
        }
        UIButton btn_right = GetScript<UIButton>("Btn_right");
        if (btn_right != null) {
            RepeatButton repeateRight = btn_right.gameObject.GetComponentIfNeedAdd<RepeatButton>();
            if (repeateRight != null) {
                repeateRight.target = this.gameObject;
                repeateRight.startFunctionName = "DidTapRightStart";
                repeateRight.repeatFunctionName = "DidTapRightRepeat";
            }
        }

        Transform SubTitle = GetScript<Transform>("Subtitle");
		if( SubTitle != null ){
			// For the local user, only the sprite matching the slot index is left active; for
			// others the whole subtitle is hidden.
			if( userId == BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID )
			{
				//プレイヤーのインデックス番号のみ表示
				UISprite[] sprite = new UISprite[]{
					GetScript<UISprite>("sprite/00"),
					GetScript<UISprite>("sprite/01"),
					GetScript<UISprite>("sprite/02"),
					GetScript<UISprite>("sprite/03"),};

				for( int i=0; i<sprite.Length; i++ )
				{
					if( sprite[i] != null )
						sprite[i].gameObject.SetActive( index == i );
				}
			}
			else
			{
				SubTitle.gameObject.SetActive(false);
			}
		}

		UILabel Lab_Name = GetScript<UILabel>("Lab_name/score");		//プレイヤー名
		var colors = new Color[]{ player1Color, player2Color, player3Color, player4Color };
		if( Lab_Name != null ) {
			Lab_Name.text = playerName;
			m_PlayerName = playerName;
			// Colours exist for slots 0 to 3 only; any other index keeps the label's default
			// colour.
			if( 0 <= index && index < colors.Length ) {
				Lab_Name.color = colors[index];
			}
		}

		UILabel Lab_Rank = GetScript<UILabel>("Lab_rank/score");		//プレイヤーランク
		if( Lab_Rank != null )
			Lab_Rank.text = rank.ToString();

		UILabel Lab_Reserve = GetScript<UILabel>("Lab_bukou/score");		//プレイヤー部隊数
		if( Lab_Reserve != null ) {
			Lab_Reserve.text = bukou.ToString();
		}

		UIButton close = GetScript<UIButton>("btn_close");
		if( close != null ) {
			EventDelegate.Add( close.onClick, OnClickClose );
		}

		// In PvP the own deck is shown even when userId is another player's.
		if( userId == BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID  || bPvP)	//自分
		{
			m_CurrentDeckNo = GameStateManager.UserData.m_deckNumber;		//表示するデッキを稼働中のデッキへ
			UpdateDispMineDeck(m_CurrentDeckNo);
		}

		#region UIButton selectDeck
		UIButton select = GetScript<UIButton>("btn_select");
		if( select != null )
		{
			// Deck switching is offered when viewing yourself while your Photon view is not yet
			// ready, or always in PvP; otherwise the select and arrow buttons are hidden.
			if( (userId == BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID &&
				((PhotonDataBase.GetInst() != null	&&
				!PhotonDataBase.GetInst().GetMyPhotonSerializeView().IsReady ) )) ||
				bPvP
				)	//自分 && 準備中の場合 ||　PvP
			{
				select.gameObject.SetActive(true);

				if( bPvP ) {
					EventDelegate.Add( select.onClick, DidTapDecidePvPDeck );
				} else {
					EventDelegate.Add( select.onClick, DidTapDecideCoopDeck );
				}

				m_DeckSelectLeft=GetScript<UIButton>("btn_select_left");
				m_DeckSelectLeft.gameObject.SetActive(true);
				EventDelegate.Add( m_DeckSelectLeft.onClick, DidTapDeckSelectLeft );

				m_DeckSelectRight=GetScript<UIButton>("btn_select_right");
				m_DeckSelectRight.gameObject.SetActive(true);
		        EventDelegate.Add( m_DeckSelectRight.onClick, DidTapDeckSelectRight );

				// The starting deck may already sit at an end, so that arrow starts disabled; deck
				// 2 leaves both enabled.
				switch (m_CurrentDeckNo)
				{
					case cDeckNoMin:
						m_DeckSelectLeft.isEnabled = false;
						break;
					case cDeckNoMax:
						m_DeckSelectRight.isEnabled = false;
						break;
				}
			}
			else	//他
			{
				select.gameObject.SetActive(false);

				select =GetScript<UIButton>("btn_select_left");
				select.gameObject.SetActive(false);

				select =GetScript<UIButton>("btn_select_right");
				select.gameObject.SetActive(false);

			}
		}
		#endregion

		#region UIButton kick
		UIButton kick = GetScript<UIButton>("btn_kick");
		if( kick != null )
		{
			//自分以外 && ホストの場合
			if( PhotonNetwork.isMasterClient && userId != BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID )
			{
				EventDelegate.Add( kick.onClick, OnClickKick );
			}
			else
			{
				kick.gameObject.SetActive(false);
			}
		}
		#endregion

		// A friend deck passed in is drawn in addition to any own deck drawn above, under the same
		// grid.
		if( frienddeck != null ) {
			UILabel deckName = GetScript<UILabel>("Lab_deck_tendency/score");
			if( null != deckName ) {
				deckName.text = string.IsNullOrEmpty(frienddeck.NAME) ? string.Empty : frienddeck.NAME;
			}
            GameObject prefab = GetPrefab("Deckedit_ListItem_EditOwn") as GameObject;
			if( prefab != null ) {
				UIGrid majinGridPrefab = GetScript<UIGrid>("Scroll View__ListItem_Majin_new/haiti__Majin_ListItem_Majin");
				if( null != majinGridPrefab ) {
					GameObject root = majinGridPrefab.gameObject;
					// 魔神
					for( int listIndex = 1; listIndex <= 15; ++listIndex ) {
						MakeItem( listIndex, frienddeck, prefab, root );
					}
					majinGridPrefab.Reposition();
				}
			}
		}

		if( bPvP ) {
			UILabel Lab_Ap = GetScript<UILabel>("AP_set/Lab_AP");
			if( Lab_Ap != null ) {
				Lab_Ap.text = GameStateManager.UseApPvP.ToString();
			}
		} else {
			Transform ap = GetScript<Transform>("AP_set");
			if( ap != null ) {
				ap.gameObject.SetActive(false);
			}
		}
	}

	public void SetAction(System.Action action)
	{
		m_action = action;
	}
	
	private void UpdateDispMineDeck(int DeckNum) {
		// Deck number 3 reads LIST[2].
		BRARIVEL.Net.Classes.Deck frienddeck = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.LIST[DeckNum-1]; //自分

		if( frienddeck != null ) {
			UILabel deckName = GetScript<UILabel>("Lab_deck_tendency/score");
			if( null != deckName ) {
				deckName.text = string.IsNullOrEmpty(frienddeck.NAME) ? string.Empty : frienddeck.NAME;
			}

            GameObject prefab = GetPrefab("Deckedit_ListItem_EditOwn") as GameObject;
			if( prefab != null ) {
				UIGrid majinGridPrefab = GetScript<UIGrid>("Scroll View__ListItem_Majin_new/haiti__Majin_ListItem_Majin");
				if ((majinGridPrefab.transform.childCount > 0))
				{
					// Unity's Destroy takes effect at the end of the frame, so the old items are
					// still children while the new ones are added; repositionNow lets the grid lay
					// them out on its next update.
					foreach (Transform childTransform in majinGridPrefab.transform)
					{
						Destroy(childTransform.gameObject);
					}
				}
				if( null != majinGridPrefab ) {
					GameObject root = majinGridPrefab.gameObject;
					// 魔神
					for( int index = 1; index <= 15; ++index ) {
						MakeItem( index, frienddeck, prefab, root );
					}
					majinGridPrefab.repositionNow = true;
				}
			
				// Scrolls the grid back to its start so a newly paged deck is not shown
				// mid-scroll.
				if( arrowControl != null && arrowControl.ScrollView != null ) {
					arrowControl.ScrollView.ResetPosition();
				}

			}

			}
		}



	/// <summary>
	/// Demons are checked before weapons, so if both claim the same DISP slot only the demon is
	/// shown; the return value says whether anything was made.
	/// </summary>
	private bool MakeItem( int index, BRARIVEL.Net.ResFriendDeck.Deck deck, GameObject prefab, GameObject root ) {
		foreach( var unit in deck.DEMON ) {
			if( unit.DISP != index ) {
				continue;
			}
			MakeListItem( root, prefab, new DeckeditUnitData( new BRARIVEL.DemonData( unit.CN, unit.LEVEL.LEVEL ) ) );
			return true;
		}

		foreach( var unit in deck.WEAPON ) {
			if( unit.DISP != index ) {
				continue;
			}
			MakeListItem( root, prefab, new DeckeditUnitData( new BRARIVEL.WeaponData( unit.CN ) ) );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Own-deck entries hold only inventory ids, so the unit's number and level are read from
	/// inventory data before building the item.
	/// </summary>
	private bool MakeItem( int index, BRARIVEL.Net.Classes.Deck deck, GameObject prefab, GameObject root ) {
		foreach( var unit in deck.DEMON ) {
			if( unit.DISP != index ) {
				continue;
			}
			BRARIVEL.DemonData data = BRARIVELApp.InventoryData.GetDemonDataFromID( unit.ID );
			MakeListItem( root, prefab, new DeckeditUnitData( new BRARIVEL.DemonData( data.CN, data.Level ) ) );
			return true;
		}

		foreach( var unit in deck.WEAPON ) {
			if( unit.DISP != index ) {
				continue;
			}
			BRARIVEL.WeaponData data = BRARIVELApp.InventoryData.GetWeaponDataFromID( unit.ID );
			MakeListItem( root, prefab, new DeckeditUnitData( new BRARIVEL.WeaponData( data.CN ) ) );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Button, scale and list-item components are disabled so the grid is display-only.
	/// </summary>
	private void MakeListItem( GameObject root, GameObject prefab, DeckeditUnitData data ) {
		GameObject item = UIBase.InstantiatePrefab( root, prefab );
		if( item == null ) { return; }
		Deckedit_ListItem_EditOwn listitem = item.GetComponentIfNeedAdd<Deckedit_ListItem_EditOwn>();
		if( listitem != null ) {
			listitem.Init( data );
			listitem.UpdateView();
			UIButton button = listitem.GetComponent<UIButton>();
			if( button != null ) {
				button.enabled = false;
			}
			UIButtonScale scale = listitem.GetComponent<UIButtonScale>();
			if( scale != null ) {
				scale.enabled = false;
			}
			listitem.enabled = false;
		}
	}
	
	/// <summary>
	/// Only the instance that holds the singleton clears it, so a duplicate destroyed in Init
	/// leaves the live popup registered.
	/// </summary>
	protected override void OnDestroy()
	{
		if( SharedInstance == this ) {
			SharedInstance = null;
		}
	}

	private void OnClickClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
		Destroy(gameObject);
	}
	
	private void OnClickKick()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);

		#region メッセージ：本当にキックするか？

		PopupYN popup01 = PopupManager.Create<PopupYN>("PopupYN");
		string VerificationKickMessage = Localization.Get("ROOM_VERIFICATION_KICK");
		// Both localized strings have their first three characters removed before being appended
		// to the player name.
		VerificationKickMessage = VerificationKickMessage.Remove(0, 3);
		popup01.Init(m_PlayerName + VerificationKickMessage, ()=>{

			#region メッセージ：キックしました
			PopupOK popup02 = PopupManager.Create<PopupOK>("PopupOK");
			string AnnounceKickMessage = Localization.Get("ROOM_ANNOUNCE_KICK");
			AnnounceKickMessage = AnnounceKickMessage.Remove(0, 3);
			popup02.Init(m_PlayerName + AnnounceKickMessage, ()=>{
			#endregion
				// The popup is destroyed first, and then the member whose user id matches this
				// profile is disconnected, if Photon still knows them.
				Destroy(gameObject);
				//キックの実行
				if( PhotonDataBase.GetInst() != null ) {
					PhotonPlayer kickPlayer = PhotonDataBase.GetInst().GetPlayerFromUserId(userId);
					if( kickPlayer != null ) {
						PhotonNetwork.CloseConnection(kickPlayer);
					}
				}

			}, true);
			#endregion
		});
	}

	// Update is called once per frame
	private void Update () {
        // Each arrow background is hidden when the scroll view is at that end.
        if (arrowControl != null) {
            if (buttonArrowLeftBg != null) {
                buttonArrowLeftBg.gameObject.SetActive(!arrowControl.IsLeftEnd);
            }
            if (buttonArrowRightBg != null) {
                buttonArrowRightBg.gameObject.SetActive(!arrowControl.IsRightEnd);
            }
        }	
	}

    /// <summary>デッキ選択 左送りボタン</summary>
	private void DidTapDeckSelectLeft()
    {
        Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0 );
		// From deck 2 this gives 1; since 1 >= cDeckNoMin, the left button is disabled and the
		// value is clamped, so the left button never goes below deck 1.
		m_CurrentDeckNo--;
		m_DeckSelectRight.isEnabled = true;

        if (cDeckNoMin >= m_CurrentDeckNo)
        {
            // 最小を超えているときは抑止する
			m_DeckSelectLeft.isEnabled = false;
			m_CurrentDeckNo = cDeckNoMin;
        }

		UpdateDispMineDeck(m_CurrentDeckNo);
    }

    /// <summary>デッキ選択 右送りボタン</summary>
	private void DidTapDeckSelectRight()
    {
        Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0 );
		// From deck 2 this gives 3, which equals cDeckNoMax, so the right button is disabled and
		// the value stays at 3.
		m_CurrentDeckNo++;
		m_DeckSelectLeft.isEnabled = true;

        if (cDeckNoMax <= m_CurrentDeckNo)
        {
            // 最大を超えているときは抑止する
			m_DeckSelectRight.isEnabled = false;
			m_CurrentDeckNo = cDeckNoMax;
        }

		UpdateDispMineDeck(m_CurrentDeckNo);
    }

	//コープ用デッキ選択決定コールバック
	private void DidTapDecideCoopDeck()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);

		// Slots whose PlayerNum is 99 are skipped, and the deck is only written for the Photon
		// player whose UserId property matches this profile's user.
		for( int i = 0; i < PhotonDataBase.GetInst().GetPhotonPlayerList().Count; i++ )
		{
			PhotonUserData photonUser = PhotonDataBase.GetInst().GetPhotonPlayer(i);
			if( null == photonUser ) {
				continue;
			}
			PhotonSerializeView PhotonSerializeViewData = photonUser.gameObject.GetComponent<PhotonSerializeView>();
			int PlayNum = (int)PhotonSerializeViewData.PlayerNum;
			if( PlayNum == 99 ) {
				continue;
			}
			PhotonPlayer photonPlayer = PhotonSerializeViewData.photonView.owner;
			int hostId = int.Parse(photonPlayer.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			if( userId != hostId ) {
				continue;
			}

			// The new deck number is stored in the matched player's property table, and then the
			// whole table is sent through the local player.
			photonPlayer.customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID] = m_CurrentDeckNo;
			GameStateManager.UserData.m_deckNumber = m_CurrentDeckNo;	//画面上にカメラを出す為

			//他のユーザへ通知
			PhotonNetwork.player.SetCustomProperties(photonPlayer.customProperties);
		}

		Destroy(gameObject);
	}

	//PvP用デッキ選択決定コールバック
	private void DidTapDecidePvPDeck()
	{
		// bApChecking blocks repeated taps while the asynchronous AP check is pending; the
		// callback clears it whatever the outcome.
		if( bApChecking ) {
			return;
		}
		bApChecking = true;
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);

		//Apの確認処理
		if( APManager.SharedInstance != null ) {
			APManager.SharedInstance.CheckApMultiPlay(GameStateManager.UseApPvP, (bool ok) => {
				bApChecking = false;
				if( ok ) {
					GameStateManager.UserData.m_deckNumber = m_CurrentDeckNo;//画面上にカメラを出す為
					
					ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
					// Unlike the co-op path, PvP sends the deck number as a string, together with
					// the deck's name.
					customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID] = m_CurrentDeckNo.ToString();
					customProperties[GameDefine.PhotonCustomPropertiesKey.PvPDeckName] = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(m_CurrentDeckNo).NAME;
					PhotonNetwork.player.SetCustomProperties(customProperties);

					// m_action is whatever SetAction last stored; it runs before the popup closes.
					m_action.Invoke();
					Destroy(this.gameObject);
				}
			});
		} else {
			// Without an AP manager nothing is sent and the popup stays open.
			bApChecking = false;
		}
	}
}
