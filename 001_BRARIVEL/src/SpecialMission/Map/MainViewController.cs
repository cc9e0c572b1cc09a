/*
 * Runs the map screen of a special mission as a state machine. Start builds the views, then
 * repeatedly reads Manager.MapState, runs the coroutine for that state, and lets that coroutine
 * pick the next state by writing Manager.MapState back. The states move the player piece between
 * spots, send location start and finish requests, hand off to battle, and show reward popups and
 * animations. They end the quest with a result screen and a change to the home scene. Progress is
 * kept on Manager and in the network response caches, and Start reads it on entry, so the loop
 * begins wherever the stored state points. Helper coroutines hand back a value as their last
 * yielded item, which callers read from Current after awaiting them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRARIVEL.Net;

namespace SpecialMission.Map
{
	public class MainViewController : UIBase
	{
	    /// <summary>
	    /// Stops the main state loop in Start once set; set when leaving for battle, starting an
	    /// adventure part, showing the result or exiting.
	    /// </summary>
	    private bool bEnd;
	    /// <summary>
	    /// The state coroutine being awaited by Start; cleared after each run so the next pass
	    /// builds a fresh one.
	    /// </summary>
	    private IEnumerator currentState;
	    private View_CoopMap mapView;
	    private PlayerViewController playerVC;
	    private HUDViewController hudVC;
	    private bool bPressAttack;

	    /// <summary>
	    /// Checked only between states, so setting it holds the loop before the next state starts
	    /// but does not suspend one already running.
	    /// </summary>
	    public bool IsPause { get; set; }

	    /// <summary>
	    /// Builds the views, fades in, then loops: wait until unpaused and the HUD attack button
	    /// reports Go, run the coroutine chosen by Manager.MapState, and repeat until bEnd. A state
	    /// that fails without changing MapState is simply chosen again on the next pass, which is
	    /// how failed requests get retried.
	    /// </summary>
	    private IEnumerator Start()
	    {
	        this.MakeView();
	        // The result state runs its own FadeIn after placing the result screen, so the fade is
	        // skipped here when entering directly in that state.
	        if (Manager.MapState != eMapState.QuestResult)
            {
                yield return this.StartCoroutine(this.FadeIn());
            }
	        while (!this.bEnd)
	        {
	            while (this.IsPause || !this.hudVC.IsAttackButtonGo)
	            {
	                yield return null;
	            }
                switch (Manager.MapState)
                {
                    // None only advances to QuestStart without running anything, so the same pass
                    // ends and the next pass runs the start animation.
                    case eMapState.None: Manager.MapState = eMapState.QuestStart; break;
                    case eMapState.QuestStart: this.currentState = this.State_QuestStart(); break;
                    case eMapState.Move: this.currentState = this.State_Move(); break;
                    case eMapState.LocationStart: this.currentState = this.State_LocationStart(); break;
                    case eMapState.Battle: this.currentState = this.State_Battle(); break;
                    case eMapState.BattleFinish: this.currentState = this.State_BattleFinish(); break;
                    case eMapState.LocationFinish: this.currentState = this.State_LocationFinish(); break;
                    case eMapState.QuestFinish: this.currentState = this.State_QuestFinish(); break;
                    case eMapState.QuestResult: this.currentState = this.State_QuestResult(); break;
                }
                if (this.currentState != null)
                {
                    yield return this.StartCoroutine(this.currentState);
                    this.currentState = null;
                }
	        }
	    }

	    /// <summary>
	    /// Creates the background, the map with its spots, the player piece and the HUD, all as
	    /// children of this object. The background is requested by the quest's LOCATION_CN and
	    /// attached in the load callback; a null or failed load leaves no background.
	    /// </summary>
	    private void MakeView()
	    {
			if( Manager.Quest != null )
			{
				AssetBundleManager.GetAssetSync( "SpecialMission/MapBG/" + Manager.Quest.LOCATION_CN, 
				(asset, bError) => {
					if( asset == null || bError )
						return;

					GameObject bg = asset as GameObject;
					if( bg == null )
						return;
					
					UIBase.InstantiatePrefab( this.gameObject, bg );
				}, true );
			}

            var mapData = Manager.MapData;
            if (mapData != null)
            {
	            var mapRoot = this.InstantiatePrefab(this.gameObject, "View_CoopMapBase");
	            this.mapView = mapRoot.GetComponent<View_CoopMap>();

                Debug.Assert(this.mapView != null);
	            if (this.mapView != null)
	            {
	                this.mapView.InitForSpecialMission(mapData);
	                foreach (var spot in this.mapView.m_spot_points)
	                {
	                    // Spots already occupied in Manager get the occupy icon so a resumed quest
	                    // shows earlier progress.
	                    if (Manager.IsOccupied(spot.SpotId))
                        {
                            spot.SetIcon(Spot.eIconType.OCCUPY, true);
                        }
	                }

                    // Only the first player piece is kept and reused as this player's piece; the
                    // rest are destroyed and the array is dropped so the map view holds no
                    // reference to them.
                    var playerPieceObj = this.mapView.m_playerPieceObj[0].gameObject;

                    for (int i = 1; i < this.mapView.m_playerPieceObj.Length; ++i)
                    {
                        GameObject.Destroy(this.mapView.m_playerPieceObj[i].gameObject);
                        this.mapView.m_playerPieceObj[i] = null;
                    }

                    GameObject.Destroy(this.mapView.m_playerPieceObj[0]);
                    this.mapView.m_playerPieceObj = null;

	                this.playerVC = playerPieceObj.GetComponentIfNeedAdd<PlayerViewController>();
	                if (this.playerVC != null)
	                {
					    // The piece starts on Manager.CurrentSpotId, so a resumed quest places it
					    // where it was left.
					    this.playerVC.Init(this.mapView, this.GetPrefab("View_Stick") as GameObject);
	                    this.playerVC.SetSpot(Manager.CurrentSpotId);
	                }
                    playerPieceObj.SetActive(true);
	            }
            }

	       var hudRoot = this.InstantiatePrefab(this.gameObject, "View_HUD");
           if (hudRoot != null)
           {
               this.hudVC = hudRoot.GetComponent<HUDViewController>();
               this.hudVC.Init(this);
               // Exiting from the HUD goes through OnExit, which also stops this controller's
               // coroutines, including the loop in Start.
               this.hudVC.OnExit = this.OnExit;
           }
	    }

	    /// <summary>
	    /// Starts a fade-in and waits until FadeManager reports no fade running; the do/while
	    /// always waits at least one frame before the first check.
	    /// </summary>
	    private IEnumerator FadeIn()
	    {
	        MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
            do
            {
                yield return null;
            } while (MonoSingleton<FadeManager>.instance.IsFade());
	        yield break;
	    }

        /// <summary>
        /// Plays the start animation, then moves to spot selection.
        /// </summary>
        private IEnumerator State_QuestStart()
        {
            yield return this.StartCoroutine(this.PlayAnimation("2D_anime_special_mission_start"));
            Manager.MapState = eMapState.Move;
        }

        /// <summary>
        /// Gets the target spot from SelectSpot's last yielded value. A value of -1 (no map data or
        /// no current spot) falls back to the first spot of type 1, taking the second entry of the
        /// route toward it as the next step. Still -1 leaves MapState at Move, so the loop tries
        /// again.
        /// </summary>
        private IEnumerator State_Move()
        {
            var spotId = -1;
            var co = this.SelectSpot();
            yield return this.StartCoroutine(co);
            spotId = (int)co.Current;
            if (spotId < 0)
            {
                var spots = Manager.MapData.GetSpotsWithType(1);
                if (spots.Count > 0)
                {
                    var routes = Manager.MapData.SearchRoute(Manager.CurrentSpotId, spots[0].SpotId, null, false);
                    // At least two entries are needed because the next step is taken from the
                    // entry after the first.
                    if (routes.Count > 1)
                    {
                        spotId = routes[1];
                    }
                }
            }
            if (spotId < 0)
            {
                yield break;
            }

            if (this.playerVC != null)
            {
                var isMoveFinished = false;
                // The arrow shows the road being travelled and is removed once the piece's move
                // callback fires.
                var road = this.mapView.MakeArrow(Manager.CurrentSpotId, spotId, PhotonDataBase.ePlayerNum.PLAYER0);
                this.playerVC.MoveStart(spotId, () => { isMoveFinished = true; });
                while (!isMoveFinished)
                    yield return null;
                road.RemoveArrow(PhotonDataBase.ePlayerNum.PLAYER0);

                // The current spot is committed only after the move animation finishes, and the
                // state then becomes LocationStart for the new spot.
                Manager.CurrentSpotId = spotId;
                this.playerVC.SetSpot(Manager.CurrentSpotId);
                Manager.MapState = eMapState.LocationStart;
            }
        }

        /// <summary>
        /// Sends the location start request for the current spot and moves to Battle on success. An
        /// occupied spot skips the request and goes back to Move. A failed request leaves the state
        /// at LocationStart, so it is sent again on the next loop pass.
        /// </summary>
        private IEnumerator State_LocationStart()
        {
            if (Manager.IsOccupied(Manager.CurrentSpotId))
            {
                Manager.MapState = eMapState.Move;
                yield break;
            }

            Debug.Assert(Manager.Quest != null);
            if (Manager.Quest == null)
            {
                yield break;
            }

            var api = new ReqIndepLocationStart();
            api.QUEST_CN = Manager.Quest.CN;
            api.LOCATION_NO = Manager.CurrentLocationNo;
            var co = this.ReqCommon(api);
            yield return this.StartCoroutine(co);
            if ((bool)co.Current)
                Manager.MapState = eMapState.Battle;
        }

	    /// <summary>
	    /// Decides whether the current spot needs a battle: its location must have a nonzero
	    /// BATTLE_CN that is not in the suspended quest's BATTLE_CLEARED list. Without a battle the
	    /// result is set to Win here so BattleFinish treats the spot as won.
	    /// </summary>
	    IEnumerator State_Battle()
	    {
            bool bBattle = false;
	        if (Manager.MapData != null)
	        {
	            var spot = Manager.MapData.GetSpotWithSpotId(Manager.CurrentSpotId);
                if (spot != null)
                {
                    bBattle = spot.Location.BATTLE_CN != 0;
                    if (bBattle)
                    {
                        // Every link in the cache chain may be null; a missing link means nothing
                        // counts as cleared.
                        var suspend = NetworkManager.ResponseCache != null && NetworkManager.ResponseCache.QUEST != null ? NetworkManager.ResponseCache.QUEST.SUSPEND : null;
                        if (suspend != null && suspend.BATTLE_CLEARED != null && suspend.BATTLE_CLEARED.Contains(spot.Location.BATTLE_CN))
                        {
                            bBattle = false;
                        }
                    }
                }
	        }

            if (bBattle)
            {
                // Ending the loop and disabling the HUD before going to the sortie keeps this
                // screen from acting while the scene changes.
                this.bEnd = true;
                this.hudVC.IsEnableButton = false;
                Deckedit_Scene.GoSortie();
            }
            else
            {
                Manager.BattleResult = eBattleResult.Win;
            }

            // Set on both paths; after a sortie, bEnd has stopped this loop, so BattleFinish only
            // runs when Start reads the stored state again.
            Manager.MapState = eMapState.BattleFinish;
			yield break;
	    }

        /// <summary>
        /// Handles the battle outcome. A win occupies the spot, updates icons and roads, plays the
        /// last-boss animation when the enemy home newly became visible, shows achievements and
        /// moves on to LocationFinish. A loss asks whether to continue. The result is reset to None
        /// afterwards in every case.
        /// </summary>
        private IEnumerator State_BattleFinish()
        {
            switch (Manager.BattleResult)
            {
                case eBattleResult.Win:
                    {
                        this.hudVC.IsEnableButton = false;

                        // Read before SetOccupy so the check after ChangeRoad can tell that
                        // occupying this spot is what revealed the enemy home.
                        var bVisibleEnemyHome = Manager.MapData.IsVisibleEnemyHome();

                        // 占領済みに設定
                        Manager.SetOccupy(Manager.CurrentSpotId);

                        var spot = this.mapView.GetSpotWithSpotId(Manager.CurrentSpotId);
                        if (spot != null)
                        {
                            spot.LoadSpotIconType(0, false);

                            // ゴールに到達してしまった
                            if (spot.Data.Location.TYPE == 1)
                            {
                                Manager.QuestResult = eQuestResult.Success;
                            }
                        }
                        this.mapView.SetVisibleEnemyHome();
                        this.mapView.ChangeRoad();

                        // 敵基地への道か発見された
                        if (!bVisibleEnemyHome && Manager.MapData.IsVisibleEnemyHome())
                        {
                            var spots = Manager.MapData.GetSpotsWithType(1);
                            // The animation also depends on the goal location's EXT values: _1
                            // must not be 1 and _2 must not be 0.
                            if (spots.Count > 0 && spots[0].Location.EXT._1 != 1 && spots[0].Location.EXT._2 != 0)
                                yield return this.StartCoroutine(this.PlayAnimation("anime_lastboss", 0));
                        }

                        // The pending achievements are cleared after display so they are not shown
                        // again.
                        yield return this.StartCoroutine(DispGetAchieve(Manager.IndepAchieve));
                        Manager.IndepAchieve = null;

                        this.hudVC.UpdateBootyList();

                        this.hudVC.IsEnableButton = true;
                        Manager.MapState = eMapState.LocationFinish;
                    }
                    break;
                case eBattleResult.Lose:
                    // Continue sets the next MapState itself, to Move on retry or QuestFinish on
                    // giving up.
                    yield return this.StartCoroutine(this.Continue());
                    break;
            }

            Manager.BattleResult = eBattleResult.None;
        }

        /// <summary>
        /// Sends the location finish request. On success the next state is QuestFinish if the goal
        /// was reached, otherwise Move. The spot icon, the capture reward popups and the
        /// achievement popups then play in order, and the booty list is refreshed. A failed request
        /// keeps LocationFinish, so the request is retried, and the buttons are re-enabled either
        /// way.
        /// </summary>
        private IEnumerator State_LocationFinish()
        {
            Debug.Assert(Manager.Quest != null);
            if (Manager.Quest == null)
            {
                yield break;
            }

            this.hudVC.IsEnableButton = false;
            var api = new ReqIndepLocationFinish();
            api.QUEST_CN = Manager.Quest.CN;
            api.LOCATION_NO = Manager.CurrentLocationNo;
            var co = this.ReqCommon(api);
            yield return this.StartCoroutine(co);
            if ((bool)co.Current)
            {
                // MapState is chosen before the reward display, so the loop moves on to the right
                // state once this coroutine returns.
                Manager.MapState = Manager.QuestResult == eQuestResult.Success ? eMapState.QuestFinish : eMapState.Move;
                var spot = this.mapView.GetSpotWithSpotId(Manager.CurrentSpotId);
                // スポット上のアイコン演出が終わるまで待つ
                while (spot.IsExistIcon)
                    yield return null;

                // 地域占領報酬の演出
                yield return this.StartCoroutine(this.DispGetLocationReward(spot, NetworkManager.RecentResponseCache.CAPTURE_LOCATION));

                // Both reward lists are read from the most recent response, i.e. the location
                // finish reply sent above.
                yield return this.StartCoroutine(this.DispGetAchieve(NetworkManager.RecentResponseCache.INDEP_ACHIEVE));

                // 戦利品を更新する
                this.hudVC.UpdateBootyList();
            }

            this.hudVC.IsEnableButton = true;
        }

        /// <summary>
        /// Closes the quest: sends a finish request on success or a give-up request on failure,
        /// plays the win or lose animation, then picks an adventure part to start. It always ends
        /// by setting the state to QuestResult, unless the request fails, which leaves QuestFinish
        /// to be retried.
        /// </summary>
        private IEnumerator State_QuestFinish()
        {
            this.hudVC.IsEnableButton = false;
            // アドベンチャーパートがあるかどうか調べる
            var fileName = this.GetEpilogueFileName();

            if (Manager.QuestResult != eQuestResult.None)
            {
                ReqBase api = null;
                var delay = 0.0f;
                if (Manager.QuestResult == eQuestResult.Success)
                {
                    api = new ReqIndepQuestFinish() { QUEST_CN = Manager.Quest.CN };
                }
                else if (Manager.QuestResult == eQuestResult.Failed)
                {
                    api = new ReqIndepQuestGiveUp() { QUEST_CN = Manager.Quest.CN };
                    // The lose animation stays on screen for four extra seconds after it finishes
                    // playing.
                    delay = 4.0f;
                }
                if (api != null)
                {
                    var co = this.ReqCommon(api);
                    yield return this.StartCoroutine(co);
                    if (!(bool)co.Current)
                    {
                        yield break;
                    }
                }

                // Indexed by the integer value of Manager.QuestResult, so the order of entries has
                // to follow eQuestResult's order; the empty entry makes PlayAnimation find no
                // prefab and return at once.
                var prefabs = new string[]
                {
                    string.Empty,
                    "2D_anime_special_mission_win",
                    "2D_anime_special_mission_lose",
                };

                yield return this.StartCoroutine(this.PlayAnimation(prefabs[(int)Manager.QuestResult], delay));
            }

            if( Manager.QuestResult == eQuestResult.Success )
            {
                yield return this.StartCoroutine(this.DispGetAchieve(NetworkManager.RecentResponseCache.INDEP_ACHIEVE));

                if( string.IsNullOrEmpty( fileName ) )
                {
					// Example: first success with no epilogue, ClearCount 0, plays the tutorial
					// file; ClearCount becomes 1, so later successes without an epilogue play
					// nothing.
					fileName = BRARIVELApp.LocalEventData.ClearCount == 0? "event_tuto_st005_000_000" : string.Empty;
                }
				BRARIVELApp.LocalEventData.ClearCount++;
            }
            else if( Manager.QuestResult == eQuestResult.Failed)
            {
				// On failure any epilogue is replaced: the tutorial file plays only on the first
				// failure (FailureCount 0), otherwise nothing.
				fileName = BRARIVELApp.LocalEventData.FailureCount == 0? "event_tuto_st003_000_000" : string.Empty;
				BRARIVELApp.LocalEventData.FailureCount++;
            }

			// The adventure is started only if its file exists in the asset bundles; starting it
			// ends this loop, so QuestResult is stored but not run here.
			if( ! string.IsNullOrEmpty( fileName ) && AssetBundleManager.FileExists( "Adv2/LocData/" + fileName ) )
            {
            	Adv2.AdvMain.StartAdv_SpecialMission( fileName, null, false, false, true );
                this.bEnd = true;
            }

            Manager.MapState = eMapState.QuestResult;
        }

        /// <summary>
        /// Ends the loop and, on success only, shows the result screen built from the Resources
        /// prefab and waits for it to close. It then waits for any running scene change before
        /// switching to home.
        /// </summary>
        private IEnumerator State_QuestResult()
        {
            this.hudVC.IsEnableButton = false;
            this.bEnd = true;
            if (Manager.QuestResult == eQuestResult.Success)
            {
                var obj = GameObject.Instantiate(Resources.Load("Mission/mission_result")) as GameObject;
                obj.transform.parent = this.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                var result = obj.GetComponent<Adv2.AdvResult>();

                var done = false;
                result.OnClose = () => done = true;
                result.SetParamWithoutStory(Manager.Quest.NAME);

                // The fade-in runs after the result screen is placed, which is why Start skips its
                // own fade for this state.
                yield return this.StartCoroutine(this.FadeIn());
                while (!done)
                    yield return null;
            }
            while (SceneChanger.Instance.IsExec)
                yield return null;
            Scenes.Change(ESceneID.eHOME);
        }

        /// <summary>
        /// Stops every coroutine on this component, including the state loop and any awaited state,
        /// before switching to home.
        /// </summary>
        private void OnExit()
        {
            this.bEnd = true;
            this.hudVC.IsEnableButton = false;
            this.StopAllCoroutines();
            Scenes.Change(ESceneID.eHOME);
        }

        /// <summary>
        /// Lets the player choose a neighbouring spot reached by a visible road. The arrow follows
        /// the latest valid selection, and the loop ends only once a listed spot is selected and
        /// the attack button is in Go. The chosen spot id is yielded last; -1 is yielded when there
        /// is no map data or current spot.
        /// </summary>
        private IEnumerator SelectSpot()
        {
            var map = Manager.MapData;
            if (map != null)
            {
                var spot = map.GetSpotWithSpotId(Manager.CurrentSpotId);
                if (spot != null)
                {
                    var nextSpotIds = new List<int>();
                    foreach (var sp in spot.NearSpots)
                    {
                        var road = map.GetRoadWithSpot(spot, sp);
                        if (road == null || !road.IsVisible)
                            continue;
                        nextSpotIds.Add(sp.SpotId);
                    }

                    this.hudVC.OpenNavigation(Localization.Get("SPECIALMISSION_NAVI_SELECT"));

                    var arrowSpotId = -1;
                    Road arrowRoad = null;
                    // Reset so a selection made before this call is not taken; the check below
                    // also ignores ids of 0 or less.
                    Manager.SelectSpotId = -1;
                    this.hudVC.SetAttackButtonEnable(false);
                    this.hudVC.SetAttackButtonState(HUDViewController.ButtonState.Wait);
                    while (!nextSpotIds.Contains(arrowSpotId) || !this.hudVC.IsAttackButtonGo)
                    {
                        yield return null;
                        // Checked after the yield so each frame sees the newest selection;
                        // reselecting the same spot leaves the arrow as it is.
                        if (Manager.SelectSpotId > 0 && arrowSpotId != Manager.SelectSpotId && nextSpotIds.Contains(Manager.SelectSpotId))
                        {
                            if (arrowRoad != null)
                                arrowRoad.RemoveArrow(PhotonDataBase.ePlayerNum.PLAYER0);
                            arrowSpotId = Manager.SelectSpotId;
                            arrowRoad = this.mapView.MakeArrow(Manager.CurrentSpotId, Manager.SelectSpotId, PhotonDataBase.ePlayerNum.PLAYER0);
                            this.hudVC.SetAttackButtonEnable(true);
                        }
                    }
                    this.hudVC.CloseNavigation();

                    // The caller reads this value from Current after the coroutine ends; the yield
                    // break keeps it as the final value.
                    yield return arrowSpotId;
                    yield break;
                }
            }
            yield return -1;
		}

        /// <summary>
        /// Offers a retry after a lost battle. No ends the quest as failed. Yes sends an escape
        /// request that uses the first item listed for that API in the master ACTION data. On
        /// success the player is reset to its start spot and returned to Move. If the reply carries
        /// a specific popup error code, it offers a purchase and then calls Continue again.
        /// </summary>
        private IEnumerator Continue()
        {
            var bFinished = false;
            var bYes = false;

            ReqIndepBattleEscape api = new ReqIndepBattleEscape();

            var list = BRARIVEL.Net.Master.MasterDataManager.Master.ACTION.GetActionInfo(api.ApiName());
            // The item count shown in the popup is 0 when the master data lists no item.
            var item = list != null && list.ITEM != null && list.ITEM.Length > 0 ? list.ITEM[0] : null;
            var popupYN = PopupManager.Create<PopupYNCoop>("PopupYN_coop_retry");
            popupYN.InitCoopRetry(Localization.Get("COOP_CONTINUE"), item != null ? item.COUNT : 0, () => { bFinished = true; bYes = true; }, () => { bFinished = true; bYes = false; });

            while (!bFinished)
                yield return null;

            // Yesの場合はリトライ
            if (!bYes)
            {
                Manager.MapState = eMapState.QuestFinish;
                Manager.QuestResult = eQuestResult.Failed;
                yield break;
            }
            

            // POPUP is taken off the ignore list only for the escape request, so its popups are
            // handled, and it is put back right after the reply.
            if (NetworkManager.ResponseCache.IgnoreList.Contains ("POPUP")) {
                NetworkManager.ResponseCache.IgnoreList.Remove ("POPUP");
            }

            api.QUEST_CN = Manager.Quest.CN;
            api.LOCATION_NO = Manager.CurrentLocationNo;
            api.ESCAPE = new BRARIVEL.Net.Classes.Indep.Escape();
            api.ESCAPE.ITEM_CN = item.CN;
            var co = this.ReqCommon(api);
            yield return this.StartCoroutine(co);
            if (!NetworkManager.ResponseCache.IgnoreList.Contains ("POPUP")) {
                NetworkManager.ResponseCache.IgnoreList.Add ("POPUP");
            }
            // A failed request leaves MapState at BattleFinish with the result reset to None by
            // the caller.
            if (!(bool)co.Current)
            {
                yield break;
            }

            var popup = NetworkManager.RecentResponseCache.POPUP;
            if (popup != null && popup.LIST != null)
            {
                foreach (var p in popup.LIST)
                {
                    if (p.ERROR_CD == "8f070803")
                    {
                        // Started as a separate coroutine, so the awaiting BattleFinish state
                        // finishes now while the purchase popup continues on its own.
                        StartCoroutine(this.AnnouceBuySephira());
                        yield break;
                    }
                }
            }

            Manager.InitPlayerSpot();
            if (this.playerVC != null)
            {
                this.playerVC.SetSpot(Manager.CurrentSpotId);
            }
            Manager.MapState = eMapState.Move;
        }

        /// <summary>
        /// Asks whether to buy more and, on yes, opens the purchase popup and waits for its close
        /// callback. Either answer then restarts Continue in a new coroutine, so the retry question
        /// is asked again.
        /// </summary>
        private IEnumerator AnnouceBuySephira()
        {
            var bFinished = false;
            var bYesBuySephira = false;

            var popupYNBuy = PopupManager.Create<PopupYN>("PopupYN");
            popupYNBuy.Init(Localization.Get("BATTLE_CONTINUE_BUY_SEPHIRAH"), () => { bFinished = true; bYesBuySephira = true;  }, () => { bFinished = true; bYesBuySephira = false; }, false);
            while (!bFinished)
                yield return null;

            if (bYesBuySephira)
            {
                bFinished = false;
                Purchase_Popup.Open(() => bFinished = true);
                while (!bFinished)
                    yield return null;
            }

            StartCoroutine(this.Continue());
        }

        /// <summary>
        /// Shows one popup per reward in every achievement entry, in the fixed order items,
        /// materials, demons, demon parts, weapons, junk. Example: an entry with two items and one
        /// weapon shows three popups, the item ones first, each awaited before the next.
        /// </summary>
        private IEnumerator DispGetAchieve(ResIndepAchieve achieve)
        {
            if (achieve == null || achieve.LIST == null)
            {
                yield break;
            }

            foreach (var l in achieve.LIST)
            {
                if (l.CONTAINER == null)
                {
                    continue;
                }
                var datas = new List<KeyValuePair<object, int>>();
                if (l.CONTAINER.ITEM != null)
                {
                    foreach (var i in l.CONTAINER.ITEM)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.ItemData(i.CN, 1), i.COUNT));
                    }
                }
                if (l.CONTAINER.MATERIAL != null)
                {
                    foreach (var i in l.CONTAINER.MATERIAL)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.MaterialData(i.CN), i.COUNT));
                    }
                }
                if (l.CONTAINER.DEMON != null)
                {
                    foreach (var i in l.CONTAINER.DEMON)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.DemonData(i.CN, 1), i.COUNT));
                    }
                }
                if (l.CONTAINER.DEMON_PARTS != null)
                {
                    foreach (var i in l.CONTAINER.DEMON_PARTS)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.DemonPartsData(i.CN, 1, 40), i.COUNT));
                    }
                }
                if (l.CONTAINER.WEAPON != null)
                {
                    foreach (var i in l.CONTAINER.WEAPON)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.WeaponData(i.CN), i.COUNT));
                    }
                }
                if (l.CONTAINER.JUNK != null)
                {
                    foreach (var i in l.CONTAINER.JUNK)
                    {
                        datas.Add(new KeyValuePair<object, int>(new BRARIVEL.JunkData(i.CN), i.COUNT));
                    }
                }
                foreach (var i in datas)
                {
                    yield return this.StartCoroutine(this.PopupAchieveGet(l.MESSAGE, i.Key, i.Value));
                }
            }
        }

        /// <summary>
        /// Waits until the popup object is destroyed; Unity's overloaded null check makes the
        /// reference compare equal to null then.
        /// </summary>
        private IEnumerator PopupAchieveGet(string message, object obj, int count)
        {
            var popup = PopupManager.Create<PopupEventMissionGet>("PopupEventMissionGet");
            if (popup != null)
            {
                popup.InitForMission(message);
                popup.SetItem(obj, count);

                while (popup != null)
                    yield return null;
            }
        }

        /// <summary>
        /// Holds one capture reward: the display object, its count, and whether it came from the
        /// PRESENT list.
        /// </summary>
        struct CaptureLocationGetItem
        {
            public CaptureLocationGetItem(object _obj, int _count, bool _bPresent) { this.obj = _obj; this.count = _count; this.bPresent = _bPresent; }
            public object obj { get; private set; }
            public int count { get; private set; }
            public bool bPresent { get; private set; }
        }
        /// <summary>
        /// Collects the location capture rewards into one list, the direct ones first with bPresent
        /// false, then those in each PRESENT entry with bPresent true, and shows them one by one at
        /// the spot. A null response shows nothing, and null arrays are skipped by each collector.
        /// </summary>
        private IEnumerator DispGetLocationReward(Spot spot, ResCaptureLocation response)
        {
            if (response == null)
            {
                yield break;
            }
            var datas = new List<CaptureLocationGetItem>();

            System.Action<ResCaptureLocation.GetItem[], bool> getItem = (i, bPresnet) =>
            {
                if (i == null) return;
                foreach (var j in i)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.ItemData(j.CN, 1), j.COUNT, bPresnet));
            };
            System.Action<ResCaptureLocation.GetCatalogItem[], bool> getMaterial = (l, bPresnet) =>
            {
                if (l == null) return;
                foreach (var j in l)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.MaterialData(j.CN), j.COUNT, bPresnet));
            };
            System.Action<ResCaptureLocation.GetCatalogItem[], bool> getDemon = (l, bPresnet) =>
            {
                if (l == null) return;
                foreach (var j in l)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.DemonData(j.CN, 1), j.COUNT, bPresnet));
            };
            System.Action<ResCaptureLocation.GetCatalogItem[], bool> getParts = (l, bPresnet) =>
            {
                if (l == null) return;
                foreach (var j in l)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.DemonPartsData(j.CN, 1, 40), j.COUNT, bPresnet));
            };
            System.Action<ResCaptureLocation.GetCatalogItem[], bool> getWeapon = (l, bPresnet) =>
            {
                if (l == null) return;
                foreach (var j in l)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.WeaponData(j.CN), j.COUNT, bPresnet));
            };
            System.Action<ResCaptureLocation.GetCatalogItem[], bool> getJunk = (l, bPresnet) =>
            {
                if (l == null) return;
                foreach (var j in l)
                    datas.Add(new CaptureLocationGetItem(new BRARIVEL.JunkData(j.CN), j.COUNT, bPresnet));
            };

            getItem(response.ITEM, false);
            getMaterial(response.MATERIAL, false);
            getDemon(response.DEMON, false);
            getParts(response.PARTS, false);
            getWeapon(response.WEAPON, false);
            getJunk(response.JUNK, false);

            if (response.PRESENT != null)
            {
                foreach (var i in response.PRESENT)
                {
                    getItem(i.ITEM, true);
                    getMaterial(i.MATERIAL, true);
                    getDemon(i.DEMON, true);
                    getParts(i.PARTS, true);
                    getWeapon(i.WEAPON, true);
                    getJunk(i.JUNK, true);
                }
            }

            foreach (var i in datas)
            {
                yield return this.StartCoroutine(this.PopupLocationGet(spot, i));
            }
        }

        /// <summary>
        /// Opens the spot's item display for the reward, shows the popup naming the spot, and
        /// closes the display once the popup is destroyed.
        /// </summary>
        private IEnumerator PopupLocationGet(Spot spot, CaptureLocationGetItem item)
        {
            spot.OpenGetItem(item.obj);

            var popup = PopupManager.Create<PopupEventMissionGet>("PopupEventMissionGet");
            if (popup != null)
            {
                popup.InitForAreaOccupy(string.Format(Localization.Get("SPECIALMISSION_LOCATION_GET"), spot.SpotName), item.bPresent);
                popup.SetItem(item.obj, item.count);

                while (popup != null)
                    yield return null;
            }

            spot.CloseGetItem();
        }

        /// <summary>
        /// Instantiates the named prefab, plays its Coop2DAnimeCommon until it stops, waits
        /// waitTime seconds if positive, then destroys it. A missing prefab returns at once, and an
        /// object without the component is only held for waitTime before being destroyed.
        /// </summary>
        IEnumerator PlayAnimation(string prefabName, float waitTime = 0f)
        {
            var prefab = this.GetPrefab(prefabName) as GameObject;
            if (prefab == null)
            {
                yield break;
            }

            var go = UIBase.InstantiatePrefab(this.gameObject, prefab);

            if (go != null)
            {
                var anm = go.GetComponent<Coop2DAnimeCommon>();
                if (anm != null)
                {
                    anm.Play();
                    while (anm.IsPlaying())
                        yield return null;
                }

                if (waitTime > 0f)
                    yield return new WaitForSeconds(waitTime);
                Destroy(go);
            }
        }

        /// <summary>
        /// Sends the request and waits while the network manager is busy; the last yielded value is
        /// a boxed bool, true when OnFinishEvent reported no error. Callers cast Current to bool,
        /// so this yield must stay last.
        /// </summary>
        private IEnumerator ReqCommon(ReqBase api)
        {
            var bError = false;
            // Subscribed before ConnectBy so the finish event cannot be missed; bError stays false
            // if the event never fires.
            api.OnFinishEvent += (error) => { bError = error; };
            NetworkManager.ConnectBy(api);
            while (NetworkManager.IsExec)
                yield return null;
            yield return !bError;
        }

        /// <summary>
        /// Returns the epilogue asset path for the current quest only when the quest's EPILOGUE
        /// flag is 1 and the user has no event list, no entry for this event, or an entry whose
        /// EPILOGUE is 0. Every other case, including missing cache data, returns null.
        /// </summary>
        private string GetEpilogueFileName()
        {
            if (Manager.Quest == null)
            {
                return null;
            }
            var actv = NetworkManager.ResponseCache.ACTV;
            if (actv == null)
            {
                return null;
            }
            var eventData = actv.GetListFromQuestCN(Manager.Quest.CN);
            if (eventData == null || eventData.EPILOGUE == null || eventData.QUEST == null)
            {
                return null;
            }
            var q = System.Array.Find(eventData.QUEST, p => p.CN == Manager.Quest.CN);
            if (q == null)
            {
                return null;
            }
            if (q.EPILOGUE == 1)
            {
                var user = NetworkManager.ResponseCache.USER;
                if (user.EVENT == null)
                {
                    return eventData.EPILOGUE.ASSET_PATH;
                }
                var e = System.Array.Find(user.EVENT, p => p.CN == eventData.EVENT_CN);
                if (e == null)
                {
                    return eventData.EPILOGUE.ASSET_PATH;
                }
                if (e.EPILOGUE == 0)
                {
                    return eventData.EPILOGUE.ASSET_PATH;
                }
            }
            return null;
        }
	}
}
