/*
 * Builds the station buttons for one line type. CreateStationObj picks a fixed list of station
 * names by m_rosenType, sizes the background and line sprites to the count, creates one
 * RosenStationIcon per station at 70-unit steps and stores each in IconList. Start hooks
 * UICenterOnChild, so each time a station is centered OnCenter passes the previous and new icon to
 * the delegate given to CreateStationObj and remembers the new one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 路線図の駅一覧。
/// </summary>
public class RosenList : MonoBehaviour
{
	// 路線最大駅(ボタン管理用)
	const int ROSEN_MAX		= 10;

	// 切り替え用
	public GameDefine.ERosenType m_rosenType;

	// べーすGO
	public GameObject m_btnStationRoot;
	public GameObject m_btnStationPrefab;

	public GameObject m_rosenStationBack;

	public GameObject m_rosenStationBackLine;

	/// <summary>
	/// 追加
	/// </summary>
	public UICenterOnChild m_centerOnChild;

	/// <summary>
	/// 中心オブジェクト
	/// </summary>
	RosenStationIcon m_centerObject = null;

	/// <summary>
	/// 中心のオブジェクト切り替え時に呼ぶ.
	/// </summary>
	public delegate void CenterDelegate( RosenStationIcon oldIcon, RosenStationIcon newIcon );
	CenterDelegate m_delCenter = null;

	/// <summary>
	/// ボタン管理用
	/// </summary>
	List<RosenStationIcon> m_iconList = new List<RosenStationIcon>();

	/// <summary>
	/// ボタン管理用リストへのアクセサ
	/// </summary>
	public List<RosenStationIcon> IconList { get { return m_iconList; } }


	/// <summary>
	/// センター化イベント用OnStart
	/// </summary>
	void Start()
	{
		// センター化が行われたらイベントを返す
		if( m_centerOnChild != null )
		{
			// This assignment replaces any onCenter handler set before.
			m_centerOnChild.onCenter = OnCenter;
		}
	}

	/// <summary>
	/// 中心になった場合に呼ばれるイベント
	/// </summary>
	/// <param name="centeredObject"></param>
	void OnCenter( GameObject centeredObject )
	{
		RosenStationIcon icon = centeredObject.GetComponent<RosenStationIcon>();
		// Centered objects without a RosenStationIcon are ignored and the stored center stays the
		// same.
		if( icon != null )
		{
			if( m_delCenter != null )
			{
				// On the first centering the old icon is null.
				m_delCenter( m_centerObject, icon );
			}

			m_centerObject = icon;
		}
	}

	/// <summary>
	/// 中心オブジェクト
	/// </summary>
	/// <returns></returns>
	public RosenStationIcon GetCenter()
	{
		return m_centerObject;
	}

	/// <summary>
	/// 駅ボタンの生成
	/// </summary>
	public void CreateStationObj( RosenStationIcon.TapDelegate delTap = null, CenterDelegate delCenter = null )
	{
		string[] stationList_KZ	= { "赤坂見附", "若松町", "市ヶ谷見附", "浜松町", "上野公園前", "広尾" };
		string[] stationList_M	= { "赤坂哈爾浜", "戸山海拉爾", "市ヶ谷斉斉哈爾", "浜松牡丹江", "上野黒河", "広尾吉林",
									"青山新京", "中野満州里", "日本橋佳木斯", "高輪延吉", "品川図們", "目黒奉天", "駒沢錦州", "碑文谷大連", "自由ヶ丘旅順" };
		// eKANJO uses the 6-name list and every other type uses the 15-name list.
		string[] stationList	= m_rosenType == GameDefine.ERosenType.eKANJO ? stationList_KZ : stationList_M;

		UISprite rosenStationBackSprite = m_rosenStationBack.GetComponent<UISprite>();
		UISprite rosenStationBackLineSprite = m_rosenStationBackLine.GetComponent<UISprite>();

		m_delCenter = delCenter;

		// スプライトに長さをセット
		rosenStationBackSprite.height = 60 + 75 * stationList.Length;
		// Example: 6 stations give a background of 60 + 450 = 510 and a line of 350, which matches
		// the span from the first button at 0 to the last at -350.
		rosenStationBackLineSprite.height = 70 * (stationList.Length - 1);


		// 駅ボタンの描画位置調整用
		m_rosenStationBackLine.transform.localPosition = new Vector3( 0, -35 * (stationList.Length - 1) - 60, 0 );

		for( int i = 0; i < stationList.Length; i++ )
		{
			GameObject go = Instantiate( m_btnStationPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
			go.transform.parent = m_btnStationRoot.transform;
			go.transform.localScale = Vector3.one;

			RosenStationIcon setData = go.GetComponent<RosenStationIcon>();

			// eKANJO ids start at 1 and other types start at 100, so the third station gets 3 or
			// 102.
			int id	= m_rosenType == GameDefine.ERosenType.eKANJO ? i + 1 : i + 100;
			setData.SetData( (int)m_rosenType, id, stationList[i], -1, 0, delTap );

			// 駅ボタンの描画位置調整用
			go.transform.localPosition = new Vector3( 0, -70 * i, 0 );

			// Icons are appended and the list is not cleared here, so every call adds to it.
			m_iconList.Add( setData  );
		}
	}
}
