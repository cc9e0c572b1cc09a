/*
 * Shows one location marker on the coop or special-mission map. Init binds the spot to its map
 * view and its SpotData. SetNearSpot then turns neighbour data into Spot instances taken from
 * map.m_spot_points, so it must run after every spot has been created. LoadSpotIconType turns a
 * numeric status code into an icon kind, sound, occupy effect, situation meter and a temporary or
 * lasting icon, then calls SetIcon to show the child object for the spot's type. Update calls
 * SetEnemyInfo every frame, and it opens the enemy-force panel once the reveal conditions hold.
 * OnPress passes touches to the coop manager or to the special-mission selection.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Spot : UIBase
{
		public enum eIconType
		{
				OCCUPY,
				CAPTURE,
				LOSE,
				RESCUE,
				NONE = 99,
		}

		/// <summary>
		/// Maps a spot type to the child object shown for it. SetIcon activates only the entry
		/// matching the type, after any occupy conversion, and hides the others. A type missing
		/// from this table, such as PlayerBase, hides all of them.
		/// </summary>
		public static readonly Dictionary<SpotData.SpotType, string> ObjectNames = new Dictionary<SpotData.SpotType, string>() {
		{SpotData.SpotType.EnemyHome, "19"},
		{SpotData.SpotType.PlayerPosition, "09"},
		{SpotData.SpotType.EnemyPosition, "10"},
		{SpotData.SpotType.EnemyCommunicationBase, "12"},
		{SpotData.SpotType.PlayerCommunicationBase, "13"},
		{SpotData.SpotType.EnemyCrosslinkedBase, "14"},
		{SpotData.SpotType.PlayerCrosslinkedBase, "15"},
		{SpotData.SpotType.SupplyBase, "16"},
		{SpotData.SpotType.FieldArtilleryBase, "17"},
		{SpotData.SpotType.EnemyBase, "18"},
		};
		public static readonly string ObjectName_Upland = "11";
		public static readonly string ObjectName_EnemyForces = "05";
		/// <summary>
		/// Path prefix of the enemy info panel. It is combined with "/element", "/Lab_rank" and
		/// "/Lab_score" to reach the panel's parts.
		/// </summary>
		public static readonly string ObjectName_EnemyInfo = "05open";
		public static readonly string ObjectName_EnemyIcon = "enemyIcon";

		/// <summary>
		/// The last status applied; it stays NONE until LoadSpotIconType or InitIconType sets it.
		/// The engage code reads it so that an engage status cannot override an occupied spot.
		/// </summary>
		eIconType m_iconType = eIconType.NONE;
		/// <summary>
		/// Local offset at which a newly created situation meter is placed.
		/// </summary>
		readonly Vector3 m_sitPos = new Vector3(0.0f, 30.0f, 0.0f);
		GameObject m_SituationMeterObj;
		View_CoopMap map;

		/// <summary>
		/// Reads Data, so this is only valid after Init.
		/// </summary>
		public int SpotId { get { return Data.SpotId; } }
		public eIconType IconType { get { return m_iconType; } set { m_iconType = value; } }
		public string SpotName { get; private set; }
		public SpotData Data { get; private set; }
		public List<Spot> NearSpot { get; private set; }
		public bool IsExistIcon { get { return goIcon != null; } }

		GameObject goIcon;
		GameObject goOccupyEffect;
		/// <summary>
		/// Set when a timed icon removal is asked for while the object is inactive, because
		/// coroutines cannot start on inactive objects. OnEnable then starts the timer.
		/// </summary>
		bool bOccupyDeleteDelay;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(View_CoopMap _map, SpotData spot)
		{
				map = _map;
				Data = spot;
				NearSpot = new List<Spot>();
				SpotName = Data.Name;
		}

		/// <summary>
		/// 周辺地点の取得
		/// </summary>
		public void SetNearSpot()
		{
				if (Data != null) {
						foreach (var near_spot in Data.NearSpots) {
								var data = near_spot;
								// Neighbours are matched by Location.NO, and neighbours with no
								// spot on the map are skipped. The list is never cleared, so a
								// second call adds duplicates.
								var scr_spot = Array.Find(map.m_spot_points, p => p.Data.Location.NO == data.Location.NO);
								if (scr_spot != null) {
										NearSpot.Add(scr_spot);
								}
						}
				}
		}

		void Start()
		{
				// Writes the spot name into the coordinates label and also uses it to rename the
				// GameObject.
				GameObject _gameObject = gameObject.transform.FindChild("Lab_coordinates").gameObject;
				if (_gameObject != null) {
						_gameObject.GetComponent<UILabel>().text = SpotName;
				}
				gameObject.name = SpotName;
		}

		void Update()
		{
				// Runs every frame. It returns early when the spot has no battle or the enemy
				// panel is already open.
				SetEnemyInfo();
		}

		void OnEnable()
		{
				if (bOccupyDeleteDelay) {
						bOccupyDeleteDelay = false;
						StartCoroutine("WaitAndRemoveIcon");
				}
		}

		public void OnPress(bool isDown)
		{
				// In coop play, pressing down notifies the manager. Releasing on the same object
				// that was pressed counts as a tap; releasing anywhere else restores the route. In
				// special missions only the press down selects the spot.
				if (GameStateManager.IsCoopPlay) {
						if (CoopPlayManager.GetInst() == null) {
								return;
						}
						if (isDown) {
								CoopPlayManager.GetInst().OnPressSpotIcon(SpotId);
						} else {
								if (UICamera.currentTouch.pressed != null &&
										UICamera.currentTouch.current != null &&
										UICamera.currentTouch.pressed == UICamera.currentTouch.current) {
										CoopPlayManager.GetInst().OnSpotIcon(SpotId);
								} else {
										CoopPlayManager.GetInst().RestoreRoute();
								}
						}
				} else if (GameStateManager.IsSpecialMission) {
						if (isDown) {
								SpecialMission.Map.Manager.SelectSpotId = SpotId;
						}
				}
		}

		/// <summary>
		/// 地点にアイコンを表示
		/// </summary>
		public void LoadSpotIconType(int type, bool bRestore = false)
		{
				// Situation spots never receive icons.
				if (Data.Location.TYPE == (int)SpotData.SpotType.SituationSpot) {
						//戦況地点
						return;
				}
				// The meter is kept only for engage (1) and rescue (3); any other code destroys
				// it.
				if (m_SituationMeterObj != null) {
						if (type != 1 && type != 3) {
								GameObject.Destroy(m_SituationMeterObj);
						}
				}

				//占領演出に使用するsprite
				string spriteName = string.Empty;
				string bgSpriteName = string.Empty;
				bool playOccupyEffect = false;

				// The codes are 0 occupy, 1 engage, 2 fail, 3 rescue and 99 hide. Code 99 keeps
				// m_iconType but clears the icon and effect, and any other code is ignored.
				switch (type) {
				case 0:
						//占領
						m_iconType = eIconType.OCCUPY;

						// When restoring, the sound, effect and icon are skipped, so only the type
						// display from SetIcon changes and any old icon is removed.
						if (!bRestore) {
								spriteName = "capture";
								bgSpriteName = "coop_icon_bring";        //背景白テクスチャに差し替え
								// These three base types get the cannon sound and the occupy
								// effect; every other type gets the metal sound.
								if (Data.Location.TYPE == (int)SpotData.SpotType.PlayerBase
										|| Data.Location.TYPE == (int)SpotData.SpotType.EnemyAirBase
										|| Data.Location.TYPE == (int)SpotData.SpotType.PlayerAirBase) {
										playOccupyEffect = true;
										Sound_Manager.SE.PlaySE(ESEKind.eCANNON_HIT);
								} else {
										Sound_Manager.SE.PlaySE(ESEKind.eMETAL_HIT);
								}
						}

						break;
				case 1:
						//交戦
						if (m_iconType == eIconType.OCCUPY) {
								//すでに占領している
								return;
						}
						spriteName = "capture";
						bgSpriteName = "coop_icon_battle";      //背景赤テクスチャに差し替え
						m_iconType = eIconType.CAPTURE;

						if (m_SituationMeterObj == null) {
								m_SituationMeterObj = this.InstantiatePrefab(gameObject, "spot_situation_meter");
								m_SituationMeterObj.transform.localPosition = m_sitPos;
						}
						break;
				case 2:
						//失敗
						spriteName = "lose";
						m_iconType = eIconType.LOSE;
						break;
				case 3:
						//救援
						spriteName = "spot_rescue";
						m_iconType = eIconType.RESCUE;

						if (m_SituationMeterObj == null) {
								m_SituationMeterObj = this.InstantiatePrefab(gameObject, "spot_situation_meter");
								m_SituationMeterObj.transform.localPosition = m_sitPos;
						}
						break;
				case 99:
						//非表示(ステータス共通処理用)
						break;
				default:
						return;
				}
				// SetIcon runs before the effect and icon handling, even when restoring.
				SetIcon(m_iconType, bRestore);

				//占領アイコンの表示
				if (goOccupyEffect != null) {
						GameObject.Destroy(goOccupyEffect);
				}
				if (playOccupyEffect) {
						goOccupyEffect = this.InstantiatePrefab(gameObject, "coop_effect_30");
				}

				GameObject _gameObject = gameObject.transform.FindChild("typeIcon").gameObject;
				if (_gameObject == null) {
						return;
				}

				//前回のアイコンを削除
				bOccupyDeleteDelay = false;
				StopCoroutine("WaitAndRemoveIcon");
				if (goIcon != null) {
						Destroy(goIcon);
						goIcon = null;
				}

				//アイコン表示
				if (!string.IsNullOrEmpty(spriteName)) {
						goIcon = this.InstantiatePrefab(_gameObject, spriteName);

						//背景テクスチャ変更
						if (!string.IsNullOrEmpty(bgSpriteName)) {
								UISprite bgTexture = goIcon.GetComponentInChildren<UISprite>();
								if (bgTexture != null) {
										bgTexture.spriteName = bgSpriteName;
								}
						}
						// Occupy and fail icons are temporary: WaitAndRemoveIcon removes them
						// after two seconds, or OnEnable starts that removal if the object is
						// inactive now. Engage and rescue icons stay until the next call.
						if (type == 0 || type == 2) {
								if (gameObject.activeSelf) {
										StartCoroutine("WaitAndRemoveIcon");        //表示しているときは一定時間表示後削除
								} else {
										bOccupyDeleteDelay = true;
								}
						}
				}

				//救援アイコンにイベントを付ける
				if (type == 3) {
						// Clicks on the rescue icon are sent to OnRescueIcon, which reports this
						// spot's id to the coop manager.
						RescueIcon _resc_icon = goIcon.GetComponent<RescueIcon>();
						_resc_icon.AddOnClick(this, "OnRescueIcon");
				}
		}

		IEnumerator WaitAndRemoveIcon()
		{
				yield return new WaitForSeconds(2.0f);

				if (goIcon != null) {
						Destroy(goIcon);
						goIcon = null;
				}
		}

		public void OnRescueIcon()
		{
				if (CoopPlayManager.GetInst() != null) {
						CoopPlayManager.GetInst().OnRescueIcon(Data.SpotId);
				}
		}

		/// <summary>
		/// 割合制御オブジェクトを返す
		/// </summary>
		public GameObject GetSituationMeterObj()
		{
				return m_SituationMeterObj;
		}

		/// <summary>
		/// アイコンの種類を初期化
		/// </summary>
		public void InitIconType()
		{
				m_iconType = eIconType.NONE;
		}

		/// <summary>
		/// マップに配置された地点タイプを変更
		/// </summary>
		public void SetIcon(eIconType iconType, bool bRestore = false)
		{
				if (Data == null) {
						return;
				}

				var typeType = (SpotData.SpotType)Data.Location.TYPE;
				// On occupy, enemy homes, positions, supply and artillery bases and enemy bases
				// are shown as PlayerPosition. Enemy communication and crosslinked bases are shown
				// as their player counterparts.
				if (iconType == eIconType.OCCUPY) {
						// 占領した場合はアイコンを掌握地→自軍地に置き換える
						switch (typeType) {
						case SpotData.SpotType.EnemyHome:
								typeType = SpotData.SpotType.PlayerPosition;
								break;
						case SpotData.SpotType.EnemyPosition:
								typeType = SpotData.SpotType.PlayerPosition;
								break;
						case SpotData.SpotType.SupplyBase:
								typeType = SpotData.SpotType.PlayerPosition;
								break;
						case SpotData.SpotType.FieldArtilleryBase:
								typeType = SpotData.SpotType.PlayerPosition;
								break;
						case SpotData.SpotType.EnemyBase:
								typeType = SpotData.SpotType.PlayerPosition;
								break;
						case SpotData.SpotType.EnemyCommunicationBase:
								typeType = SpotData.SpotType.PlayerCommunicationBase;
								break;
						case SpotData.SpotType.EnemyCrosslinkedBase:
								typeType = SpotData.SpotType.PlayerCrosslinkedBase;
								break;
						}
				}

				// 地点(拠点)の表示切替
				foreach (var typePair in ObjectNames) {
						var objTypeHeadquarters = GetScript<Transform>(typePair.Value);
						if (objTypeHeadquarters != null) {
								objTypeHeadquarters.gameObject.SetActive(typePair.Key == typeType);
						}
				}

				// 高地の表示(Location.HIGH)
				if (Data.IsHigh) {
						var objUpland = GetScript<Transform>(ObjectName_Upland);
						if (objUpland != null) {
								objUpland.gameObject.SetActive(true);
						}
				}

				// 野砲補給地の周辺地点を表示・非表示
				if (Data.Location.TYPE == (int)SpotData.SpotType.FieldArtilleryBase) {
						map.SetVisibleNearRoad(this, iconType == eIconType.OCCUPY, bRestore);
				}

				// 敵軍勢の表示(Location.BATTLE_CN)
				var objEnemyForces = GetScript<Transform>(ObjectName_EnemyForces);
				if (objEnemyForces != null) {
						// The enemy-forces marker is shown only for spots that have a battle and
						// are not occupied.
						objEnemyForces.gameObject.SetActive(Data.Location.BATTLE_CN != 0 && !(iconType == eIconType.OCCUPY));
				}

				if (Data.Location.TYPE == (int)SpotData.SpotType.EnemyHome) {
						// 本拠地の場合は背景画像を差し替える
						if (CoopPlayManager.GetInst() != null &&
								CoopPlayManager.GetInst().TexBgPicture != null) {
								var texPicture = GetScript<UITexture>(ObjectNames[SpotData.SpotType.EnemyHome] + "/picture");
								if (texPicture != null) {
										texPicture.mainTexture = CoopPlayManager.GetInst().TexBgPicture.mainTexture;
								}
						}
				}
		}

		/// <summary>
		/// 敵軍表示を更新
		/// </summary>
		public void SetEnemyInfo()
		{
				// Spots without a battle skip all of the reveal logic.
				if (Data.Location.BATTLE_CN == 0) {
						return;
				}

				var objEnemyInfo = GetScript<Transform>(ObjectName_EnemyInfo);
				if (objEnemyInfo == null) {
						return;
				}

				bool isOpenEnemyInfo = false;
				// An occupied spot hides the panel every frame. Otherwise an open panel stays
				// open, and a closed one opens when the spot is engaged, any enemy communication
				// base is occupied, or a high neighbour is occupied. Special missions also open it
				// when any neighbour is occupied.
				if (m_iconType != eIconType.OCCUPY) {
						if (objEnemyInfo.gameObject.activeSelf) {
								//すでに開いている
								return;
						}
						// 交戦中、敵軍勢の出現条件を満たす
						isOpenEnemyInfo = IsBattleNow() || IsOccupiedCommunicationBase() || IsOccupiedHibase();
						if (GameStateManager.IsSpecialMission && !isOpenEnemyInfo) {
								isOpenEnemyInfo = IsNearOccupied();
						}
				}
				objEnemyInfo.gameObject.SetActive(isOpenEnemyInfo);
				if (isOpenEnemyInfo) {
						// 敵軍勢の情報をMasterから取得
						var battle = BRARIVEL.Net.Master.MasterDataManager.Master != null && BRARIVEL.Net.Master.MasterDataManager.Master.BATTLE != null ?
						BRARIVEL.Net.Master.MasterDataManager.Master.BATTLE.GetBattleInfo(Data.Location.BATTLE_CN) : null;

						if (battle != null) {
								if (battle.ENEMY != null) {
										// 敵軍勢の属性アイコン
										var sptElement = GetScript<UISprite>(ObjectName_EnemyInfo + "/element");
										if (sptElement != null) {
												//SpriteNameの文字列を分解してからLoad
												string[] sSpliteType = battle.ENEMY.ICON_PATH.Trim().Split(new char[] { '_' });
												if (sSpliteType.Length > 1) {
														int iNum;
														if (int.TryParse(sSpliteType[1], out iNum)) {
																sptElement.spriteName = "icon_element_" + iNum.ToString("D2");
														}
												}
										}
										// 敵軍勢の属性RANK
										var txtRank = GetScript<UILabel>(ObjectName_EnemyInfo + "/Lab_rank");
										if (txtRank != null) {
												txtRank.text = "RANK " + battle.ENEMY.RANK;
										}
								}

								if (battle.COM != null) {
										var txtDemonCount = GetScript<UILabel>(ObjectName_EnemyInfo + "/Lab_score");
										if (txtDemonCount != null) {
												txtDemonCount.text = "(" + battle.COM.DEMON_COUNT + ")";
										}
								}
						}
				}
		}

		/// <summary>
		/// 獲得物の表示
		/// </summary>
		public void OpenGetItem(object obj)
		{
				// Needs both the possession area and the icon parent. It shows the area, replays
				// its tween, then builds the icon. CloseGetItem undoes this by destroying the
				// icons and hiding the area.
				var areaPossession = GetScript<UITweenReset>("area_possession");
				if (areaPossession == null) {
						return;
				}

				var comitemIn = GetScript<Transform>("PGM_CommonIcon_in");
				if (comitemIn == null) {
						return;
				}
				areaPossession.gameObject.SetActive(true);
				areaPossession.ResetTweenForward();
				CommonIcon.CreateIcon(comitemIn, obj);
		}

		/// <summary>
		/// 獲得物の表示終了
		/// </summary>
		public void CloseGetItem()
		{
				//CommonIcon_inの子要素を削除する
				var commonIconIn = GetScript<Transform>("PGM_CommonIcon_in");
				if (commonIconIn != null) {
						foreach (Transform child in commonIconIn) {
								GameObject.Destroy(child.gameObject);
						}
				}

				var areaPossession = GetScript<Transform>("area_possession");
				if (areaPossession != null) {
						areaPossession.gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// 交戦中か(自分以外が占領していたら交戦中とみなす)
		/// </summary>
		bool IsBattleNow()
		{
				// 地点状態が交戦中
				return m_iconType == eIconType.CAPTURE ||
				(PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetIsSpotHaveBattle(SpotId));
		}

		/// <summary>
		/// 通信ステーションを占領しているか
		/// </summary>
		bool IsOccupiedCommunicationBase()
		{
				// 通信ステーション
				var comStationSpots = Array.FindAll(map.m_spot_points, p =>
				p.Data.Location != null && p.Data.Location.TYPE == (int)SpotData.SpotType.EnemyCommunicationBase);
				// True if any enemy communication base anywhere on the map is occupied, not only a
				// neighbouring one.
				foreach (var spot in comStationSpots) {
						if (map.Map.IsOccupied(spot.SpotId)) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// 周辺地点の高地を占領しているか
		/// </summary>
		bool IsOccupiedHibase()
		{
				// A high spot cannot be revealed by a high neighbour.
				if (Data.IsHigh) {
						return false;
				}

				// 周辺地点
				var nearSpots = map.GetNearSpot(this);
				foreach (var ns in nearSpots) {
						if (!ns.Data.IsHigh) {
								// 高地でない
								continue;
						}

						if (map.Map.IsOccupied(ns.SpotId)) {
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// 周辺地点を占領しているか
		/// </summary>
		bool IsNearOccupied()
		{
				// Checks the neighbour data directly by SpotId, with no matching against spot
				// objects.
				return Data.NearSpots.Any(p => map.Map.IsOccupied(p.SpotId));
		}
}
