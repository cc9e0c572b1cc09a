/// <summary>
/// Battle state of a coop map spot, as stored by PhotonDataBase.SetIsSpotHaveBattle; a joiner
/// waits until the spot reaches eOccupy.
/// </summary>
public enum ESpotState
{
	eIdle = 0,
	eHaveBattle,
	eOccupy,
}
