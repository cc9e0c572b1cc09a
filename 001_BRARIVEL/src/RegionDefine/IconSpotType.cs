namespace RegionDefine
{
	/// <summary>
	/// Icon codes sent with the LoadSpotIconType RPC (see Spot.LoadSpotIconType).
	/// </summary>
	public enum IconSpotType
	{
		BATTLE = 1,
		LOSE = 2,
		RESCUE = 3,
	}
}
