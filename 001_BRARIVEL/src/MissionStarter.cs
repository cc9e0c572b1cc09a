/*
 * Starts a mission from inspector fields. Start marks the game as Kairoku and, because m_dbgUseNet
 * is true, waits for the inherited GameStart coroutine before enabling Update. When m_dbgStart is
 * ticked, Update either opens the fixed special mission through AdvMain or sets the mission file
 * name and the eLoadScript state that MissionManager.Update picks up, then turns itself off. OnGUI
 * draws two optional status lines near the bottom of the screen.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;

/// <summary>
/// ミッションスターター.
/// </summary>
public class MissionStarter : TestNetworkBoot
{

	/// <summary>
	/// ミッション開始.
	/// </summary>
	public bool		m_dbgStart			= false;

	/// <summary>
	/// ミッション名.
	/// </summary>
	public string	m_dbgMissionName	= "template";

	/// <summary>
	/// 
	/// </summary>
	public bool		m_dbgSpecialMission	= false;

	/// <summary>
	/// 
	/// </summary>
	private bool	m_dbgUseNet			= true;
	
	private bool	m_isError			= false;
	private string	printScreenText		= "";
	private string	printScreenSubText	= "";
	private bool	m_enableUpdate		= false;
	
	void Start()
	{
		// With IsKairoku set, MissionManager sends no quest start, and the section start and
		// finish coroutines return true without a request.
		GameStateManager.IsKairoku = true;
		m_enableUpdate	= !m_dbgUseNet;
		if( m_dbgUseNet ){
			StartCoroutine( GameStart( ()=>{ m_enableUpdate = true; } ) );
		}
	}

	/// <summary>
	/// 
	/// </summary>
	void Update ()
	{
		if(!m_enableUpdate){ return; }
		
		if( m_dbgStart ){
			if(m_dbgSpecialMission){
				Adv2.AdvMain.StartAdv_SpecialMission( "event_st001_000_001" );
			}
			else{
				GameStateManager.Mission.FileName	= m_dbgMissionName;
				GameStateManager.Mission.State		= MissionInfo.EState.eLoadScript;
			}
			
			m_enableUpdate	= false;
			m_dbgStart		= false;
		}
	}

	void OnGUI()
	{
		// Display Job.
		GUIStyle	gstyle;
		// GetStyle returns the skin's own label style, so the size and alignment set here stay on
		// it for later label draws.
		gstyle			= GUI.skin.GetStyle("label");
		gstyle.fontSize	= 12;
		gstyle.alignment= TextAnchor.UpperRight;

		// OneLineText.
		if( !string.IsNullOrEmpty(printScreenText) ){
			gstyle			= GUI.skin.GetStyle("label");
			gstyle.fontSize	= 24;
			gstyle.alignment= TextAnchor.MiddleCenter;
			GUI.Label (new Rect(32, Screen.height - 60, Screen.width - 64, 40), printScreenText, gstyle);
		}

		// SubText.
		if( !string.IsNullOrEmpty(printScreenSubText) ){
			gstyle			= GUI.skin.GetStyle("label");
			gstyle.fontSize	= 16;
			gstyle.alignment= TextAnchor.MiddleCenter;
			GUI.Label (new Rect(32, Screen.height - 30, Screen.width - 64, 40), printScreenSubText, gstyle);
		}
	}
}
