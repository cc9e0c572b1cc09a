/*
 * Mission detail dialog. Start wires three buttons to handlers by method name and fills the labels
 * from GameStateManager.Mission. Opening is refused with a popup until InitInfo has run with
 * non-null data. Discarding asks for confirmation, then resets the mission, plays the close
 * animation and requests the home scene.
 */
using UnityEngine;

/// <summary>
/// 依頼詳細画面
/// </summary>
public class QuestInfoDialog : MonoBehaviour
{
	public AnimationController	m_sAnim;
	public UIButton		m_sCloseButton;
	public UIButton		m_sDestructButton;
	public UIButton		m_sBlinginButton;
	public UILabel		m_sTitleText;
	public UILabel		m_sStoryNoText;
	public UILabel		m_sOverviewText;
	public UILabel		m_sOccurenceText;
	public UILabel		m_sFareText;
	public QuestInfoDifficulty		m_sDifficulty;
	public QuestInfoApearMajinList	m_sApearList;

	/// <summary>
	/// 情報を設定済みか
	/// </summary>
	bool m_bInit;

	void Start()
	{
		// The EventDelegates look up handlers by name, so OnBlingin, OnClose and
		// OnDestructionQuest must keep those exact public names.
		m_sBlinginButton.onClick.Add( new EventDelegate( this, "OnBlingin" ) );
		m_sCloseButton.onClick.Add( new EventDelegate( this, "OnClose" ) );
		m_sDestructButton.onClick.Add( new EventDelegate( this, "OnDestructionQuest" ) );

		InitInfo( GameStateManager.Mission );
	}

	/// <summary>
	/// 任務情報を表示に反映
	/// </summary>
	public void InitInfo( MissionInfo info )
	{
		// Null info leaves m_bInit false, so OnBlingin shows the popup and does not open.
		if( info == null )
		{
			return;
		}

		m_sTitleText.text		= info.MissionName;
		m_sStoryNoText.text		= info.StoryNoText;
		m_sOverviewText.text	= info.Detail;
		// The fare is shown with a currency character appended.
		m_sFareText.text		= info.Fare + "圓";

		m_sDifficulty.Init( info.Difficulty );
		m_sApearList.Init();

		m_bInit = true;
	}

	public void OnBlingin()
	{
		// 任務が無ければ開かない
		if( !m_bInit )
		{
			PopupManager.Create<PopupOK>( "PopupOK" ).Init( "任務を受注していません", null, true );
			return;
		}

		m_sAnim.PlayInAnimation();
	}

	public void OnClose()
	{
		m_sAnim.PlayOutAnimation();
	}

	public void OnDestructionQuest()
	{
		PopupManager.Create<PopupYN>( "PopupYN" ).Init( "現在の任務を破棄しますか？",
			() =>
			{
				// The mission is reset before the scene request, so home starts with no mission.
				GameStateManager.Mission.Init();
				m_sAnim.PlayOutAnimation();
				SceneChanger.Instance.Request( "home", null, false );
			},
			() =>
			{
			},
			false );
	}
}
