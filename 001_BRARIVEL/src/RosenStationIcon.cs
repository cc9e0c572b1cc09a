/*
 * Holds a station's RosenType, StationId, TokumId and QuestNum, shows its name and a quest-count
 * badge, and passes taps to the delegate given in SetData.
 */
using UnityEngine;

public class RosenStationIcon :  MonoBehaviour
{
	public UILabel m_iconNameLabel;

	public GameObject m_newIcon;
	public UILabel  m_numIcon;


	public GameDefine.ERosenType RosenType
	{
		get;
		set;
	}

	public int StationId
	{
		get;
		set;
	}
	
	public int TokumId
	{
		get;
		set;
	}
	
	public int QuestNum
	{
		get;
		set;
	}
	
	public delegate void TapDelegate( RosenStationIcon icon );
	private TapDelegate m_delTap;
	
	public void SetData(int rosenType, int stationId, string name, int tokumId, int questNum, TapDelegate delTap = null )
	{
		this.RosenType		= (GameDefine.ERosenType)rosenType;
		this.StationId		= stationId;
		this.m_delTap		= delTap;
		
		this.m_iconNameLabel.text	= name;

		this.TokumId		= tokumId;
		this.QuestNum		= questNum;

		// The new marker is only ever turned off here, when tokumId is -1 or questNum is not
		// positive. Otherwise it keeps whatever state it already has.
		if (tokumId == -1 || questNum <= 0) {
			SetNewActive (false);
		}
		if (questNum > 0) {
			m_numIcon.gameObject.SetActive (true);
			m_numIcon.text = questNum.ToString ();
		} else {
			
			m_numIcon.gameObject.SetActive (false);
		}
		
	}


	public void SetNewActive( bool enable )
	{
		m_newIcon.SetActive( enable );
	}
	
	public void OnTap()
	{
		if( m_delTap != null ) m_delTap( this );
	}
}
