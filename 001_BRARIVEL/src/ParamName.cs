/// <summary>
/// The _Params tables ParamManager loads. Each name is both the file under Resources/_Params and
/// the table class in BRARIVEL.Net.
/// </summary>
public enum ParamName
{
	tm_coop_mission = 0,
	tm_coop_mission_location = 1,
	tm_gacha_info = 2,
	tm_gacha_lineup_info = 3,
	tm_item_info = 4,
	tm_majin_info = 5,
	tm_majin_levelup_info = 6,
	tm_majin_part_info = 7,
	tm_majin_weapon_info = 8,
	tm_medal_info = 9,
	tm_mission_info = 10,
	tm_player_info = 11,
	tm_shop_info = 12,
	tm_shop_uranai_info = 13,
	tm_weapon_buy_info = 14,
	tm_weapon_develop_info = 15,
	tm_weapon_info = 16,
	tm_weapon_level_info = 17,
}
