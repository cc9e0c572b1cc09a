/*
 * Shows an item's texture, name and count followed by a space and its unit.
 */
using BRARIVEL;
using BRARIVEL.UI.Utility;
using UnityEngine;


public class listitem_event_mission_map : UIBase {

	public void Init(ItemData data)
	{
		TextureGetter.GetItemTexture(data, GetScript<UITexture>("PGM_icon"));

		GetScript<UILabel>("label_map_name").text = data.Name;
		GetScript<UILabel>("label_numbe").text = data.Count.ToString() + " " + data.Unit;
	}
}
