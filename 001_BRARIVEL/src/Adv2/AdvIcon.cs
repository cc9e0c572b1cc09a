/*
 * Tap icon shown over an NPC. It switches which child sprite under "action_root" is visible and,
 * when tapped, starts that NPC's event in the scene's AdvMain. Awake finds both, and Npc must be
 * set before OnTachBtn runs. SetIconType maps the important flag to an icon type, and AdvIconEnemy
 * overrides it.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvIcon
	 *			スタジアムのNEWとか、アドベンチャーのタップ可能を示すアイコンイベント用とかで使ってる
	 */
	//=============================================================================
	public class AdvIcon : MonoBehaviour
	{
		// アイコン種別　対象、重要、会話中
		public enum EIconType
		{
			eTarget = 0,
			eImportant,
			eTalking,
		}

		#region メンバ変数
		// NPC
		private AdvNpc			m_npc;
		// アドベンチャーメイン
		private AdvMain			m_stageMain;

		// アイコンのルート
		private GameObject		m_rootIcon;
		#endregion // メンバ変数

		// プロパティ
		// NPC設定取得
		public AdvNpc	Npc {
			get { return m_npc; }
			set { m_npc = value; }
		}

		// アイコンのタップ時の処理
		// 探索用NPCを受け取り、その探索を開始させる
		public void	OnTachBtn()
		{
			Sound_Manager.SE.PlaySE(ESEKind.eENTER);
			// Passes the assigned NPC to AdvMain, then records the tutorial step.
			m_stageMain.StartNpcEvent(m_npc);
			TutorialController.UpdatePoint("ADV_TAP_ICON");
		}

		virtual public void	SetIconType( bool isImp, bool isDone )
		{
			OnSetIconType( ( isImp ? EIconType.eImportant : EIconType.eTarget ), isDone );
		}

		// :::::::::::::::::::::::::::::::::::::::::::::::::

		private void	Awake()
		{
			foreach( Transform ts in this.gameObject.transform ) {
				if( ts.gameObject.name == "action_root" ) {
					// If several direct children carry this name, the last one wins.
					m_rootIcon = ts.gameObject;
				}
			}

			m_stageMain = FindObjectOfType( typeof( AdvMain ) ) as AdvMain;
		}
		

		// アイコンの変更
		private void	OnSetIconType( EIconType type, bool isDone )
		{
			string name = string.Empty;
			switch( type ) {
				case EIconType.eTarget:		name = "adv_target_icon02";			break;
				case EIconType.eImportant:	name = "adv_target_icon03_important";	break;
				case EIconType.eTalking:	name = "adv_target_icon01";				break;
			}

			// A played event always shows the done icon, whatever the type.
			if( isDone )	name = "adv_target_icon04_already";

			foreach( Transform ts in m_rootIcon.transform ) {
				// Shows exactly the child whose name equals the chosen sprite name and hides the
				// rest.
				ts.gameObject.SetActive( ( ts.gameObject.name == name ) );
			}
		}

		// 会話中アイコン設定
		public void	DispTalkingIcon()
		{
			OnSetIconType( EIconType.eTalking, false );
		}
	}
}
