/*
 * Shows one road on the map and the routes drawn along it. Init places the road, gives its main
 * sprite and its four direction sprites the same width, shows the road length in the time label,
 * then calls ResetRoad. ChangeRoad passes the request to SetFieldArtillery or SetSupply. Each of
 * these accepts only a cost lower than any accepted since the last reset, turns on its animation
 * set, and shows the right- or left-facing sprite depending on the travel direction. MakeArrow and
 * RemoveArrow keep at most one arrow per player slot. SetTime and the direction checks read Data,
 * so Init must run first.
 */
using UnityEngine;

public class Road : UIBase
{
		public enum eRoadType {
				None,
				FieldArtillery,
				Supply
		}

		public UILabel labelTime;
		public GameObject routeOpenEffectPrefab;
		public GameObject arrowPrefab;
		/// <summary>
		/// Read by MakeArrow at index (int)playerNum, so it needs an entry for every player value
		/// passed in.
		/// </summary>
		public Color[] arrowColors = new Color[4];
		GameObject goRouteOpenEffect;
		/// <summary>
		/// One slot per player index. A filled slot stops MakeArrow from adding another arrow for
		/// that player until RemoveArrow clears it.
		/// </summary>
		GameObject[] goArrow = new GameObject[4];

		public RoadData Data { get; private set; }
		public eRoadType RoadType { get; private set; }
		/// <summary>
		/// The lowest cost accepted since the last ResetRoad. int.MaxValue means no route is set,
		/// so the first request with any lower cost is accepted.
		/// </summary>
		public int Cost { get; private set; }

		public void Init(RoadData road, Vector3 localPos, Quaternion rotation, int spriteWidth)
		{
				Data = road;
				this.transform.localPosition = localPos;
				var sprite = GetScript<UISprite>("sprite");
				if (sprite != null) {
						sprite.transform.localRotation = rotation;
						sprite.width = spriteWidth;
				}

				// The four direction sprites get the same width as the road sprite, so they cover
				// the same length.
				string[] spriteNames = new string[] { "yahou_R", "yahou_L", "hokyu_R", "hokyu_L" };
				foreach (var s in spriteNames) {
						sprite = GetScript<UISprite>(s);
						if (sprite != null) {
								sprite.width = spriteWidth;
						}
				}

				if (labelTime != null) {
						// In special missions the time label is hidden rather than filled with the
						// length.
						if (GameStateManager.IsSpecialMission) {
								labelTime.gameObject.SetActive(false);
						} else {
								labelTime.text = Data.Road.LENGTH.ToString();
						}
				}

				// Starts with type None and cost int.MaxValue, with both animation sets hidden.
				ResetRoad();
		}

		public void MakeArrow(int startLocationNo, int endLocationNo, PhotonDataBase.ePlayerNum playerNum)
		{
				// Returning here means repeated calls for one player never stack arrows.
				if (goArrow[(int)playerNum] != null) {
						return;
				}

				if (Data == null) {
						return;
				}

				var sprite = GetScript<UISprite>("sprite");
				if (sprite == null) {
						return;
				}

				if (arrowPrefab == null) {
						return;
				}

				var o = NGUITools.AddChild(sprite.gameObject, arrowPrefab);

				// Each player gets a vertical offset (6, 2, -2, -6), so up to four arrows lie side
				// by side on the road. Any other playerNum keeps the prefab's own position.
				switch (playerNum) {
				case PhotonDataBase.ePlayerNum.PLAYER0:
						o.transform.localPosition = new Vector3(0, 6, 0);
						break;
				case PhotonDataBase.ePlayerNum.PLAYER1:
						o.transform.localPosition = new Vector3(0, 2, 0);
						break;
				case PhotonDataBase.ePlayerNum.PLAYER2:
						o.transform.localPosition = new Vector3(0, -2, 0);
						break;
				case PhotonDataBase.ePlayerNum.PLAYER3:
						o.transform.localPosition = new Vector3(0, -6, 0);
						break;
				}

				var arrowSprite = o.GetComponent<UISprite>();
				if (arrowSprite != null) {
						arrowSprite.width = sprite.width;
						arrowSprite.alpha = 1;
						arrowSprite.color = arrowColors[(int)playerNum];
				}

				// Travel from END.A to END.B turns the arrow 180 degrees. Any other pair keeps the
				// prefab's orientation, including B to A or locations not on this road.
				if (Data.Road.END.A == startLocationNo && Data.Road.END.B == endLocationNo) {
						o.transform.localRotation = Quaternion.Euler(0, 0, 180);
				}

				goArrow[(int)playerNum] = o;
		}

		public void RemoveArrow(PhotonDataBase.ePlayerNum playerNum = PhotonDataBase.ePlayerNum.PLAYER0)
		{
				if (goArrow[(int)playerNum] != null) {
						Destroy(goArrow[(int)playerNum]);
						goArrow[(int)playerNum] = null;
				}
		}

		public void PlayAppearEffect()
		{
				if (routeOpenEffectPrefab == null) {
						return;
				}
				// The previous effect is destroyed so that replaying it does not pile up
				// instances.
				if (goRouteOpenEffect != null) {
						Destroy(goRouteOpenEffect);
				}

				goRouteOpenEffect = InstantiatePrefab(gameObject, routeOpenEffectPrefab);
		}

		/// <summary>
		/// 現在設定しているルート移動にかかるのに要する時間を設定
		/// </summary>
		public void SetTime(float factor)
		{
				if (labelTime != null) {
						// The factor is clamped. At or below 0 the label shows "0"; at or above 1
						// it shows the full length. In between it shows two decimals, so LENGTH 30
						// with factor 0.25 gives "7.50".
						if (factor <= 0) {
								labelTime.text = "0";
						} else if (factor >= 1) {
								labelTime.text = Data.Road.LENGTH.ToString();
						} else {
								labelTime.text = (Data.Road.LENGTH * factor).ToString("F2");
						}
				}
		}

		/// <summary>
		/// ルートのリセット
		/// </summary>
		public void ResetRoad()
		{
				RoadType = eRoadType.None;
				Cost = int.MaxValue;
				var objAnimeYahouSet = GetScript<Transform>("anime_yahou_set");
				if (objAnimeYahouSet != null) {
						objAnimeYahouSet.gameObject.SetActive(false);
				}
				objAnimeYahouSet = GetScript<Transform>("anime_hokyu_set");
				if (objAnimeYahouSet != null) {
						objAnimeYahouSet.gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// ルートを設定
		/// </summary>
		public bool ChangeRoad(eRoadType type, int fromLocationNo, int toLocationNo, int cost)
		{
				// None resets the road and returns false. Any value not handled here also returns
				// false.
				switch (type) {
				case eRoadType.None:
						ResetRoad();
						break;
				case eRoadType.FieldArtillery:
						return SetFieldArtillery(fromLocationNo, toLocationNo, cost);
				case eRoadType.Supply:
						return SetSupply(fromLocationNo, toLocationNo, cost);
				}
				return false;
		}

		/// <summary>
		/// 野砲を設定
		/// </summary>
		public bool SetFieldArtillery(int fromLocationNo, int toLocationNo, int _cost)
		{
				// Only a strictly lower cost replaces the current route. Supply and artillery
				// share Cost, so after a supply route at cost 3, artillery at cost 2 succeeds and
				// artillery at cost 3 fails.
				if (Cost <= _cost) {
						return false;
				}
				RoadType = eRoadType.FieldArtillery;
				Cost = _cost;

				var objAnimeYahouSet = GetScript<Transform>("anime_yahou_set");
				if (objAnimeYahouSet != null) {
						objAnimeYahouSet.gameObject.SetActive(true);
				}

				// True only for travel from END.A to END.B. In that case yahou_R is shown and
				// yahou_L hidden; otherwise the reverse.
				bool isInverted = Data.Road.END.A == fromLocationNo && Data.Road.END.B == toLocationNo;

				var objYahouR = GetScript<Transform>("yahou_R");
				if (objYahouR != null) {
						objYahouR.gameObject.SetActive(isInverted);
				}

				var objYahouL = GetScript<Transform>("yahou_L");
				if (objYahouL != null) {
						objYahouL.gameObject.SetActive(!isInverted);
				}
				return true;
		}

		/// <summary>
		/// 補給路を設定
		/// </summary>
		public bool SetSupply(int fromLocationNo, int toLocationNo, int _cost)
		{
				// A supply route never replaces field artillery, whatever its cost. Only ResetRoad
				// clears artillery.
				if (RoadType == eRoadType.FieldArtillery) {
						// すでに野砲が設定されている
						return false;
				}
				if (Cost <= _cost) {
						return false;
				}
				RoadType = eRoadType.Supply;
				Cost = _cost;

				var objAnimeHokyuSet = GetScript<Transform>("anime_hokyu_set");
				if (objAnimeHokyuSet != null) {
						objAnimeHokyuSet.gameObject.SetActive(true);
				}

				// Same direction rule as artillery: travel from END.A to END.B shows hokyu_R, any
				// other pair shows hokyu_L.
				bool isInverted = Data.Road.END.A == fromLocationNo && Data.Road.END.B == toLocationNo;

				var objHokyuR = GetScript<Transform>("hokyu_R");
				if (objHokyuR != null) {
						objHokyuR.gameObject.SetActive(isInverted);
				}

				var objHokyuL = GetScript<Transform>("hokyu_L");
				if (objHokyuL != null) {
						objHokyuL.gameObject.SetActive(!isInverted);
				}
				return true;
		}
}
