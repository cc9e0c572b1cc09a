/*
 * Fills one cost row with the required amount value1, the held amount value0 and their difference;
 * 500 held and 120 required gives 380.
 */
using UnityEngine;


public class PopupChangeInventory_ListItem : UIBase
{
	public void Init( string name, int value0, int value1 )
	{
		// 通貨名「圓」は「金」と表示する
		if ( name == "圓" )
		{
			name = "金";
		}
		
		GetScript<UILabel>( "PGM_00_name" ).text = string.Format( "必要{0}", name );
		GetScript<UILabel>( "PGM_00_count" ).text = value1.ToString();
		GetScript<UILabel>( "PGM_01_name" ).text = string.Format( "所持{0}", name );
		GetScript<UILabel>( "PGM_01_count00" ).text = value0.ToString();
		GetScript<UILabel>( "PGM_01_count01" ).text = ( value0 - value1 ).ToString();
	}
}
