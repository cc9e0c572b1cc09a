using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;

/// @file setup_listitem_Purchase.cs
/// @brief プレミアム会員情報履歴リストクラス
///  
/// プレミアム会員情報履歴リストクラス
/// 
/// @date 2015/10/16

public class setup_listitem_Purchase : UIBase
{
    /// <summary>
    /// プレイヤーの情報の初期化を行います
    /// </summary>
    /// <param name="date">日付</param>
    /// <param name="data">プレミアム情報</param>
    public void Init(string date, ItemData data)
    {
		GetScript<UILabel>("Lab_set/Lab_01").text = data.Name + " " + data.Count + " " + data.Unit;
		// The date string is parsed with the current culture and throws if it cannot be parsed;
		// the output has the form 2015年9月25日.
		GetScript<UILabel>("PGM_lab_day").text = System.DateTime.Parse(date).ToString("yyyy年M月d日");
	}
}
