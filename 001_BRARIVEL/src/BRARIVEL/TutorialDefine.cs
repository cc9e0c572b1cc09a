namespace BRARIVEL
{
	/// <summary>
	/// Tutorial steps. Each value is the step's tutorial CN on the server, and each name has a
	/// Tutorial_<name> coroutine in TutorialController.
	/// </summary>
	public enum TutorialDefine
	{
		Main = 1,
		Mission00 = 2,
		UnlockJihen = 3,
		Home = 4,
		UnlockGacha = 5,
		Gacha = 6,
		UnlockDeckedit = 7,
		MajinDeckedit = 8,
		UnlockMajin = 9,
		MajinBuildup = 10,
		MajinEvolution = 11,
		UnlockMultiplay = 12,
		UnlockShop = 13,
		Shop = 14,
		UnlockWeapon = 15,
		WeaponDevelop = 16,
		CoopCreate = 17,
		FirstPlayerInfo = 18,
		FirstPlayerMedal = 19,
		FirstStepUpGacha = 20,
		FirstSephirah = 21,
		FirstNews = 22,
		FirstMultiplay = 23,
		FirstFreeMissionSelect = 24,
		FirstFreeMissionPlay = 25,
		FirstShopBuy = 26,
		FirstShopSell = 27,
		FirstShopFortunetelling = 28,
		FirstDeckeditWeapon = 29,
		FirstDeckeditJunk = 30,
		FirstMajinSell = 31,
		FirstMajinLimitbreak = 32,
		FirstWeaponBuy = 33,
		FirstWeaponSell = 34,
		FirstWeaponRepair = 35,
		FirstFriend = 36,
		FirstCoopJoin = 37,
		FirstPvP = 38,
		FirstAgeMoon = 39,
		FirstBattleContinue = 40,
	}
}
