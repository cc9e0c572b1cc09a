/*
 * Drives the adventure-part clock widget. A small state machine moves from off, through a start-up
 * animation, to an idle state that can be tapped, and back through an end animation. SetTime
 * writes the date labels and rotates the two hands. Update polls the Animation of the current
 * step: when it stops, eStartUp advances to eIdle and eEnd advances to eOff. The clock's UIButton
 * is enabled only from the end of start-up until EndSearch runs. Tapping it calls EndSearch, which
 * Awake registers.
 */
using UnityEngine;


namespace Adv2
{
	//=============================================================================
	// アドベンチャーパート時計
	//=============================================================================
	public class AdvClock : MonoBehaviour
	{
		#region 定数・静的メンバ
		private static readonly float cBaseAngleHour = -30.0f;		// 1時間あたりの回転角
		private static readonly float cOffsetAngleHour = -0.5f;		// 1分あたりの回転角の修正値
		private static readonly float cBaseAngleMinute = -6.0f;		// 1分あたりの回転角
		#endregion // 定数・静的メンバ

		public UILabel			m_labAD;
		public UILabel			m_labMonth;
		public UILabel			m_labDay;
		public GameObject		m_arrow;

		/// <summary>
		/// Indexed by EState value, so entries 0, 1 and 2 hold the start-up, idle and end
		/// animations. eOff has no entry because PlayAnim never shows an object for it.
		/// </summary>
		public GameObject[]		m_animObjects;
		public GameObject		m_hourHand;		// 針
		public GameObject		m_minuteHand;
		public GameObject		m_lid;
		private UIButton		m_btnClock;

		private enum EState
		{
			eStartUp = 0,
			eIdle,
			eEnd,
			eOff,
		};

		/// <summary>
		/// Starts as eOff so that StartUp, which only runs from eOff, is accepted on its first
		/// call.
		/// </summary>
		private EState		m_state = EState.eOff;

		/// <summary>
		/// Inspector toggles: Update runs StartUp or EndSearch once, then clears the flag.
		/// </summary>
		[SerializeField]
		private bool		m_dbgStartup;
		[SerializeField]
		private bool		m_dbgEnd;

		[SerializeField]
		private float		m_lidDelayDisp = 0.5f;		// ふたが表示されるまでの遅延時間

		private void	Awake()
		{
			m_btnClock = this.gameObject.GetComponent<UIButton>();
			m_btnClock.enabled = false;
			// Tapping the clock ends the search. The button is disabled just above and only
			// enabled once the start-up animation has finished.
			AddTapEvent( new EventDelegate(this, "EndSearch") );
			PlayAnim( EState.eOff );
		}

		private void	Update()
		{
			if( m_dbgStartup ) {
				StartUp();
				m_dbgStartup = false;
			}

			if( m_dbgEnd ) {
				EndSearch();
				m_dbgEnd = false;
			}

			// ステップによる処理
			switch( m_state ) {
				case EState.eStartUp:			// 起動演出中
					// Waits for the start-up animation to stop, then enables tapping and switches
					// to the idle animation.
					Animation dispAnim = m_animObjects[(int)m_state].GetComponent<Animation>();
					if( !dispAnim.isPlaying ) {
						m_btnClock.enabled = true;
						m_state = EState.eIdle;
						PlayAnim(m_state);
					}
					break;

				case EState.eEnd:				// 終了演出中
					Animation hideAnim = m_animObjects[(int)m_state].GetComponent<Animation>();
					if( !hideAnim.isPlaying ) {
						m_state = EState.eOff;
						PlayAnim(m_state);
					}
					break;
			}
		}

		// アドベンチャーパート開始演出
		public void	StartUp()
		{
			if( m_state != EState.eOff )	return;
			m_state = EState.eStartUp;
			PlayAnim(m_state);
		}

		// アドベンチャーパート終了演出
		public void	EndSearch()
		{
			if( m_state != EState.eIdle )	return;
			m_state = EState.eEnd;
			m_btnClock.enabled = false;
			PlayAnim(m_state);
		}

		// 指定モードのアニメーションを再生(他は非表示に)
		private void	PlayAnim( EState state )
		{
			// Hides every animation object first, so only the one for the new state stays visible;
			// in eOff nothing is shown.
			foreach( GameObject obj in m_animObjects ) {
				obj.SetActive( false );
			}

			if( m_state != EState.eOff ) {
				m_animObjects[(int)state].SetActive( true );
			}

			// These branches test m_state, which every caller passes as the argument. The lid is
			// hidden as soon as start-up begins and reappears m_lidDelayDisp seconds after the end
			// animation starts.
			if( m_state == EState.eStartUp ) {
				m_lid.SetActive( false );
			} else if( m_state == EState.eEnd ) {
				Invoke( "DispLid", m_lidDelayDisp );		// 開始演出ではふたを表示しない
			}
		}

		// ふたを表示
		private void	DispLid()
		{
			m_lid.SetActive( true );
		}

		// 時計にタップイベント付加
		public void	AddTapEvent( EventDelegate item )
		{
			m_btnClock.onClick.Add( item );
		}

		// 日時の設定
		public void	SetTime( MissionInfo.STime time )
		{
			// 日
			m_labAD.text	= time.year.ToString( "D4" );
			// Padding makes month 3 appear as "03".
			m_labMonth.text	= time.month.ToString( "D2" );
			m_labDay.text	= time.day.ToString( "D2" );

			// 時間・分
			Vector3 rot = Vector3.zero;
			// Example for 3:30: the hour hand gets -30*3 + -0.5*30 = -105 degrees and the minute
			// hand gets -6*30 = -180 degrees.
			rot.z = cBaseAngleHour * time.hour + cOffsetAngleHour * time.minute;
			m_hourHand.transform.localEulerAngles = rot;

			rot.z = cBaseAngleMinute * time.minute;
			m_minuteHand.transform.localEulerAngles = rot;
		}
	};
}
