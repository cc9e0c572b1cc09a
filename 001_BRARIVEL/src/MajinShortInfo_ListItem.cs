/*
 * A row in the sale list that shows one majin or majin part and forwards its details button to a
 * callback. Either Init stores its data in the single object field. DemonData and DemonPartsData
 * cast that field with as, so the one that does not match the stored type returns null. The
 * callback receives the row itself, so the caller can read back the data it passed in.
 */
using UnityEngine;
using BRARIVEL;

/// <summary>
/// マジン簡易情報リストアイテム
/// </summary>
public class MajinShortInfo_ListItem : UIBase
{
	/// <summary>データ</summary>
	private object m_data;
	/// <summary>Detailsボタンのタップ処理</summary>
	private System.Action<MajinShortInfo_ListItem> m_didTap;
    
    public DemonData DemonData{
        get{
            return m_data as DemonData;
        }
    }
    
        public DemonPartsData DemonPartsData{
        get{
            return m_data as DemonPartsData;
        }
    }
	
	/// <summary>マジン初期化</summary>
	/// <param name="data">マジンデータ</param>
	/// <param name="didTap">Detailsボタンのタップ処理</param>
	public void Init( DemonData data, System.Action<MajinShortInfo_ListItem> didTap )
	{
		m_data = data;
		m_didTap = didTap;
		
		GetScript<UILabel>("Lab_name").text = data.Name;
		GetScript<UILabel>("Lab_Lv").text = data.LevelText;
		EventDelegate.Add( GetScript<UIButton>("Btn_details").onClick, this.DidTapDetails );
	}

	/// <summary>マジンパーツ初期化</summary>
	/// <param name="data">マジンパーツデータ</param>
	/// <param name="didTap">Detailsボタンのタップ処理</param>
	public void Init( DemonPartsData data, System.Action<MajinShortInfo_ListItem> didTap )
	{
		m_data = data;
		m_didTap = didTap;
		
		// For a part, the name label shows FamilyName and the level label shows PartsTypeName.
		GetScript<UILabel>("Lab_name").text = data.FamilyName;
		GetScript<UILabel>("Lab_Lv").text = data.PartsTypeName;
		EventDelegate.Add( GetScript<UIButton>("Btn_details").onClick, this.DidTapDetails );
	}
	
	/// <summary>Detailsボタンがタップされた</summary>
	private void DidTapDetails()
	{
		// If no callback was given, the details button does nothing.
		if(m_didTap != null)
		{
			m_didTap( this );
		}
	}
}
