/// <summary>
/// Multiplayer screens; each name is the name of the screen's prefab.
/// </summary>
public enum ScreenType
{
	Screen_MultiplayTop = 0,
	Screen_MultiplayCoop = 1,
	Screen_MultiplayPvP = 2,
	Screen_MultiplayPvPRoom = 3,
	Multiplay_Screen_Connecting = 4,
	Multiplay_Screen_PvPRoom = 5,
}
