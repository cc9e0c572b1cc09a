/*
 * Shows an event reward popup in one of two layouts, mission cleared or area occupied, picked by
 * which Init method is called. Each Init finds its layout's root transform, keeps it as uiBase,
 * fills its own labels, then InitCommon hooks the close button, activates that root and starts the
 * tween. SetItem reads from the stored root, so it must be called after an Init. The close button
 * destroys the whole popup.
 */
using UnityEngine;
using BRARIVEL;

public class PopupEventMissionGet : UIBase 
{
	private UIBase uiBase;

	/// <summary>
	/// クリアゲット報酬
	/// </summary>
	public enum AchieveType
	{
		/// <summary>
		/// Each value is used as an index into rootTransformNames, so the enum order and the array
		/// order must stay in step.
		/// </summary>
		Mission = 0, // ミッション達成
		AreaOccupy, // エリア占拠
	}
	
	/// <summary>
	/// ルートタイトル名
	/// </summary>
    private static readonly string[]	rootTransformNames   = new string[]
	{
		"event_mission_complete", // ミッション達成
		"event_area_possession", // エリア占拠
	};
	
	/// <summary>
	/// ミッション
	/// </summary>
	/// <param name="missionText">Mission text.</param>
	public void InitForMission(string missionText)
	{
		Transform trans = GetScript<Transform>(rootTransformNames[(int)AchieveType.Mission]);
		if (trans == null) {
			return;
		}
		
		// ルートは UIBase が必須
		uiBase = trans.gameObject.GetComponentIfNeedAdd<UIBase>();
		if (uiBase == null) {
			return;
		}

		UILabel mission = GetScript<UILabel>("PGM_lab_mission");
		if(mission != null)
			mission.text =  missionText;

		InitCommon();
	}
	
	/// <summary>
	/// エリア占拠
	/// </summary>
	/// <param name="areaText">Area text.</param>
	/// <param name="bPresent">If set to <c>true</c> b present.</param>
	public void InitForAreaOccupy(string areaText, bool bPresent)
	{	
		Transform trans = GetScript<Transform>(rootTransformNames[(int)AchieveType.AreaOccupy]);
		if (trans == null) {
			return;
		}
		
		// ルートは UIBase が必須
		uiBase = trans.gameObject.GetComponentIfNeedAdd<UIBase>();
		if (uiBase == null) {
			return;
		}
		
		UILabel area = GetScript<UILabel>("PGM_area");
		if(area != null)
			area.text =  areaText;
		
		UILabel label = GetScript<UILabel>("label_01");
		if(label != null)
			label.gameObject.SetActive(bPresent);
		
		InitCommon();
	}
	
	/// <summary>
	/// アイテムをセット
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="count">Count.</param>
	public void SetItem(object obj, int count)
	{
		// Stays null until an Init method has found its root, so calling SetItem first does
		// nothing.
		if (uiBase == null) {
			return;
		}
		
		Transform trans = uiBase.GetScript<Transform>("commonicon_in");
		if (trans != null)
			CommonIcon.CreateIcon( trans, obj );
		
		UILabel name = uiBase.GetScript<UILabel>("label_01_name");
		if(name != null)
			name.text =  GetName(obj);
		
		UILabel unit = uiBase.GetScript<UILabel>("label_02_Number");
		// Count and unit are joined with no separator. For example, count 3 with unit "U" shows
		// "3U".
		if(unit != null)
			unit.text = count.ToString() + GetUnitString(obj);
	}
	
	/// <summary>
	/// 各エリア共通の動き
	/// </summary>
	private void InitCommon()
	{
		// 閉じるボタン
		UIButton btnClose = GetScript<UIButton>("btn_close");
		if(btnClose != null)
			EventDelegate.Add(btnClose.onClick,  OnClickClose);
		
		// 有効化
		if (uiBase != null)
			uiBase.gameObject.SetActive(true);
		
		// アニメーション開始
		UITweenReset reset = GetScript<UITweenReset>("anime");
		// ResetTweenForward restarts the entry animation from its start.
		if(reset != null)
			reset.ResetTweenForward();
	}
	
	/// <summary>
	/// 閉じるをクリック
	/// </summary>
	private void OnClickClose()
	{
		// 破棄
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 名前を取得する
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="obj">Object.</param>
	private string GetName(object obj)
	{
		// Any type other than the six listed gives an empty name, and a null obj also falls to
		// that branch.
		if (obj is ItemData) 
			return (obj as ItemData).Name;
		else if (obj is MaterialData) 
			return (obj as MaterialData).Name;
		else if (obj is DemonData) 
			return (obj as DemonData).Name;
		else if (obj is DemonPartsData) 
			return (obj as DemonPartsData).Name;
		else if (obj is WeaponData) 
			return (obj as WeaponData).Name;
		else if (obj is JunkData) 
			return (obj as JunkData).Name;
		else
			return string.Empty;
	}
	
	/// <summary>
	/// 単位を取得する
	/// </summary>
	/// <returns>The unit string.</returns>
	/// <param name="obj">Object.</param>
	private string GetUnitString(object obj)
	{
		if (obj is ItemData) 
			return (obj as ItemData).Unit;
		else if (obj is MaterialData) 
			return (obj as MaterialData).Unit;
		else if (obj is DemonData) 
			return (obj as DemonData).Unit;
		else if (obj is DemonPartsData) 
			return (obj as DemonPartsData).Unit;
		else if (obj is WeaponData) 
			return (obj as WeaponData).Unit + string.Empty;
		else if (obj is JunkData) 
			return (obj as JunkData).Unit;
		else
			return string.Empty;
	}
}
