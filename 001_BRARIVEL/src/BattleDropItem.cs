/*
 * Sets the item icon's sprite to the treasure-box icon for the given box type; any other type
 * leaves the sprite unchanged.
 */
using UnityEngine;

public class BattleDropItem : MonoBehaviour
{

		public UISprite	m_itemSprite;

		public void SetBoxSprite( GameDefine.EBoxType type )
		{
			switch( type )
			{
			case GameDefine.EBoxType.eBronze:	m_itemSprite.spriteName = "icon_takara_bronze";	break;
			case GameDefine.EBoxType.eSilver:	m_itemSprite.spriteName = "icon_takara_silver";	break;
			case GameDefine.EBoxType.eGold:		m_itemSprite.spriteName = "icon_takara_gold";	break;
			}
		}
}
