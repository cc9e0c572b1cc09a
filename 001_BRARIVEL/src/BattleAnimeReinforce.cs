/*
 * Fills reinforcement labels with one formatted name per player and shows only the flagged ones;
 * the base class destroys the object once its "anime" Animation stops.
 */
using UnityEngine;

public class BattleAnimeReinforce : Battle2DAnimeBase
{
	public UILabel[]	m_playerLabelList;

	static string	cDispFormat = "{0}隊到着";

	public void Init( bool[] playerList, string[] playerNameList )
	{
		int	indexLabel = 0;
		// Only as many labels as both arrays allow are filled; playerNameList must be at least
		// that long, and any leftover labels are hidden below.
		int count = Mathf.Min(playerList.Length,m_playerLabelList.Length);
		for (;indexLabel<count;indexLabel++)
		{
			m_playerLabelList[indexLabel].text = string.Format( cDispFormat, playerNameList[indexLabel] );
			m_playerLabelList[indexLabel].gameObject.SetActive(playerList[indexLabel]);
		}
		if ( indexLabel < m_playerLabelList.Length )
		{
			for (;indexLabel<m_playerLabelList.Length;indexLabel++)
			{
				m_playerLabelList[indexLabel].gameObject.SetActive(false);
			}
		}
	}

}
