/*
 * Base component that picks one script set from m_eventList by map progress and encounter flags,
 * then hands out its lines one at a time. GetEventData selects the entry and takes its line array.
 * Callers then check IsEmptyScriptData, reset the cursor with InitNextExecCommnad, and loop on
 * IsNextCommand and GetCommand. The selected entry also backs IsImportant, IsCheckPoint and
 * SetEventIsDone.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvEvent
	 *			多くのイベントで共有される情報を保持し、
	 *			アドベンチャー関連の各種処理にサービスを提供する基底クラスです。
	 */
	//=============================================================================
	public class AdvEvent : MonoBehaviour
	{
		#region メンバ変数
		[SerializeField]
		protected AdvEventData[]	m_eventList;

		protected int		m_iNextExecLine;				///< 次の処理ライン
		protected string[]	m_sScriptTextList;				///< スクリプト文字列配列
		protected AdvEventData	m_curData = null;		// 現在選択中のデータ
		#endregion // メンバ変数

		// プロパティ
		public AdvEventData[] EventList {
			get { return m_eventList; }
			set { m_eventList = value; }
		}

		// 重要イベントか?(未チェック演出有り、強制演出有りのとき)
		public bool	IsImportant		{ get; set; }
		// チェックポイントイベントか?
		public bool IsCheckPoint {
			get {
				if( m_curData == null )	return false;
				return m_curData.m_isCheckPoint;
			}
		}

		// スクリプトデータが空かチェック
		public bool	IsEmptyScriptData()
		{
			return( m_sScriptTextList == null );
		}

		// 次の処理ラインの有無をチェック
		public bool IsNextCommand()
		{
			// Throws if no script list has been set, so check IsEmptyScriptData first.
			return( m_iNextExecLine < m_sScriptTextList.Length );
		}

		// スクリプト文字列を取得
		public string		GetCommand()
		{
			// Returns the current line, then advances the cursor, so each call yields the next
			// line.
			int	id = m_iNextExecLine;
			m_iNextExecLine ++;
			return( m_sScriptTextList[id] );
		}

		// スクリプトの処理ラインを初期化
		public void	InitNextExecCommnad()
		{
			m_iNextExecLine = 0;
		}

		// スクリプトデータの初期化
		public static string[]	InitScriptData( TextAsset script )
		{
			if( null == script ) {
				return null;
			}

			// Trims the whole text, then splits only on CR LF pairs; an empty text yields one
			// empty line.
			string sFileData = script.text.Trim();

			return sFileData.Split(new string[]{ "\r\n" }, System.StringSplitOptions.None);
		}

		// イベントデータをリストから取得
		public AdvEventData	GetEventData( int progress, bool isEnemy = false, bool isForce = false )
		{
			// クリア
			m_curData = null;

			if( m_eventList != null ) {
				// Entries are tried in array order and the first match wins. An entry matches when
				// unlock equals progress and lock is not above unlock, or when progress lies
				// between unlock and lock inclusive. For example, unlock 3 with lock 0 matches
				// only progress 3, while unlock 3 with lock 5 matches progress 3 to 5.
				foreach( AdvEventData data in m_eventList ) {

					// 強制・会敵条件
					if( data.m_isForce != isForce )		continue;
					if( data.m_isEnemy != isEnemy )		continue;

					// マップ進行度による判断
					// [補足] アンロック・ロックは通常処理の場合が{ x, x }・
					// 強制処理の場合が{ x, x }・{ x, y }(開始は0以上必須) という指定。
					// 配信時、よわい強制処理指定すると
					// 通常処理適用2回の事態に！ミスらないよう注意だよ!
					if( ( ( data.m_unlockProgress == progress ) &&
						  ( data.m_lockProgress <= data.m_unlockProgress ) ) ||
						( ( data.m_unlockProgress <= progress ) &&
						  ( data.m_lockProgress >= progress ) ) ) {

						m_sScriptTextList = data.m_scriptTextList;
						m_curData = data;
						break;
					}
				}
			}
			// 重要イベントフラグ保持
			IsImportant = ( m_curData != null ? m_curData.m_isImportant : false );

			return m_curData;
		}

		// 強制発生イベントを取得
		public AdvEventData GetForceEventData( int progress )
		{
			// Forced events are looked up only among entries not marked as encounters.
			return GetEventData( progress, false, true );
		}

		// 選択中データを再生済にする
		public void SetEventIsDone( bool isDone )
		{
			if( m_curData == null )	return;

			m_curData.IsDone = isDone;
		}
	}
}
