/*
 * Runs the stage scene: Start loads the location named by the selected stage or by a
 * special-mission file, places the player and builds two icons per NPC, and Update then switches
 * between free search and running one event. While an event runs, its script lines are read one at
 * a time; each known command name becomes a ScriptBase component added to this object, and Update
 * waits until that component reports IsEnd before reading the next line. When the event finishes,
 * the location's events are refreshed from mission progress and a forced event may start at once.
 * Static fields carry special-mission settings across the scene change into the new instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvMain
	 *			ステージ(アドベンチャー)シーンの本体。ロケーションを読み込み、
	 *			イベントのスクリプトを1行ずつコマンドとして実行する
	 */
	//=============================================================================
	public class AdvMain : MonoBehaviour
	{
		// 行の先頭(カンマ区切りの0番目)がコマンド名、残りが引数
		private static readonly Dictionary<string, Type> cCommandList = new Dictionary<string, Type>()
		{
			{ "talk",					typeof(ScriptTalk) },
			{ "call",					typeof(ScriptCall) },
			{ "call_shout",				typeof(ScriptCallShout) },
			{ "caption",				typeof(ScriptCaption) },
			{ "togaki",					typeof(ScriptTogaki) },
			{ "jimaku",					typeof(ScriptJimaku) },
			{ "jimaku_long",			typeof(ScriptJimakuLong) },
			{ "window",					typeof(ScriptWindow) },
			{ "select",					typeof(ScriptSelect) },
			{ "select_end",				typeof(ScriptSelectEnd) },
			{ "wait",					typeof(ScriptWait) },
			{ "chara_disp",				typeof(ScriptCharaDisp) },
			{ "chara_del",				typeof(ScriptCharaDel) },
			{ "chara_move",				typeof(ScriptCharaMove) },
			{ "chara_rot",				typeof(ScriptCharaRot) },
			{ "chara_motion",			typeof(ScriptCharaMotion) },
			{ "chara_face_to_player",	typeof(ScriptCharaFaceToPlayer) },
			{ "max_chara_alpha",		typeof(ScriptMaxCharaAlpha) },
			{ "npc_active",				typeof(ScriptNpcActive) },
			{ "balloon",				typeof(ScriptBalloon) },
			{ "move_player",			typeof(ScriptMovePlayer) },
			{ "player_active",			typeof(ScriptPlayerActive) },
			{ "player_motion",			typeof(ScriptPlayerMotion) },
			{ "player_rot",				typeof(ScriptPlayerRot) },
			{ "camera",					typeof(ScriptCamera) },
			{ "shake_camera",			typeof(ScriptShakeCamera) },
			{ "sky",					typeof(ScriptSky) },
			{ "scroll_bg",				typeof(ScriptScrollBg) },
			{ "back_texture",			typeof(ScriptBackTexture) },
			{ "pic_cross_fade",			typeof(ScriptPicCrossFade) },
			{ "obj_disp",				typeof(ScriptObjDisp) },
			{ "effect",					typeof(ScriptEffect) },
			{ "fade",					typeof(ScriptFade) },
			{ "flush",					typeof(ScriptFlush) },
			{ "3d_bloom",				typeof(Script3DBloom) },
			{ "3d_color_correction",	typeof(Script3DColorCorrection) },
			{ "3d_sepia",				typeof(Script3DSepia) },
			{ "live2d_bloom",			typeof(ScriptLive2DBloom) },
			{ "live2d_color_correction",	typeof(ScriptLive2DColorCorrection) },
			{ "live2d_sepia",			typeof(ScriptLive2DSepia) },
			{ "bgm",					typeof(ScriptBGM) },
			{ "se",						typeof(ScriptSE) },
			{ "vo",						typeof(ScriptVO) },
			{ "movie",					typeof(ScriptMovie) },
			{ "dive_movie",				typeof(ScriptDiveMovie) },
			{ "clock",					typeof(ScriptClock) },
			{ "time",					typeof(ScriptTime) },
			{ "place",					typeof(ScriptPlace) },
			{ "chapter",				typeof(ScriptChapter) },
			{ "chapter_end",			typeof(ScriptChapterEnd) },
			{ "adv_progress",			typeof(ScriptAdvProgress) },
			{ "exit_on",				typeof(ScriptExitOn) },
			{ "battle",					typeof(ScriptBattle) },
			{ "stage_end",				typeof(ScriptStageEnd) },
		};

		// イベントをここで打ち切るコマンド
		private static readonly string cEventEndCommand = "ev_end";
		// 会敵情報の行(ex_data,種族,属性,Lv)。実行時は読み飛ばす
		private static readonly string cExDataCommand = "ex_data";

		public AdvUIManager		m_UIMng;
		public AdvBG			m_bgMng;
		public GameObject		m_exit;
		public AdvFxManager		m_fxMng;
		public AdvPlayer		m_player;
		public Sys.Live2DChara	m_chara;
		public AdvBattleEffect	m_battleEffect;
		public AdvDiveMovieCtrl	m_diveMovie;
		public GameObject		m_prfFullScreenMovie;
		public UIEventTrigger	m_collSkipMovie;
		public InputManager		m_input;
		// 会敵時にNPCへ出すFXの番号
		public int				m_fxEnemy;

		/// <summary>
		/// The command currently running; at most one exists, and it is destroyed before the next
		/// line is read.
		/// </summary>
		private AdvLocManager	m_locMng;
		private AdvEvent		m_curEvent;
		private ScriptBase		m_execScript;
		/// <summary>
		/// Set by an "ev_end" line so NextCommand stops reading even when lines remain.
		/// </summary>
		private bool			m_isEventEnd;
		/// <summary>
		/// True while the section-start request is in flight; Update does nothing until it clears.
		/// </summary>
		private bool			m_isEventWait;
		/// <summary>
		/// Search input is ignored until the location has loaded, and again once the stage is being
		/// left.
		/// </summary>
		private bool			m_isLoaded;
		/// <summary>
		/// Set by SetStageEnd during an event; EndEvent then leaves the stage instead of resuming
		/// search.
		/// </summary>
		private bool			m_isStageEnd;
		private AdvNpc			m_talkNpc;
		private List<int>		m_listEnemyFx = new List<int>();
		private Dictionary<int, Sys.Live2DCharaModel>	m_listModel = new Dictionary<int, Sys.Live2DCharaModel>();

		// スペシャルミッションのストーリー
		private static string	s_fileName;
		private static bool		s_isStartMission;
		private static bool		s_isReturnHome;
		private static bool		s_isReturnMap;

		public static AdvMain		SharedInstance			{ get; private set; }
		public static bool			IsSpecialMission		{ get; private set; }
		public static MissionInfo	Info_SpecialMission		{ get; private set; }

		public AdvPlayer		Player			{ get { return m_player; } }
		public Sys.Live2DChara	Chara			{ get { return m_chara; } }
		public AdvNpc			EventNpc		{ get; private set; }
		public bool				IsSkip			{ get; set; }
		public bool				IsEnableDispLog	{ get; set; }
		public bool				IsExitActive	{ get; set; }
		public bool				IsDispTalkBalloonIcon	{ get; set; }
		public ParamVoScript	PreVoScript		{ get; set; }

		/// <summary>
		/// Target alpha when a Live2D character is faded in by SetLive2DChara.
		/// </summary>
		private float m_maxCharaAlpha = 1.0f;
		public float MaxCharaAlpha
		{
			get { return m_maxCharaAlpha; }
			set { m_maxCharaAlpha = value; }
		}

		//=========================================================================
		// スペシャルミッション
		//=========================================================================
		/// <summary>
		/// Plays a story location on the stage scene. Afterwards the special mission starts
		/// (isStartMission), home opens (isReturnHome), the special mission map opens (isReturnMap),
		/// or else the previous scene opens again.
		/// </summary>
		public static void StartAdv_SpecialMission( string fileName, MissionInfo info = null, bool isStartMission = false, bool isReturnHome = false, bool isReturnMap = false )
		{
			// The fields are set before the scene change because the stage scene's Start reads
			// them to pick its location.
			s_fileName			= fileName;
			s_isStartMission	= isStartMission;
			s_isReturnHome		= isReturnHome;
			s_isReturnMap		= isReturnMap;
			Info_SpecialMission	= info;
			IsSpecialMission	= true;
			Scenes.Change( ESceneID.eSTAGE );
		}

		public static void EndAdv_SpecialMission()
		{
			s_fileName			= null;
			Info_SpecialMission	= null;
			IsSpecialMission	= false;
		}

		//=========================================================================
		// MonoBehaviour
		//=========================================================================
		private void Awake()
		{
			SharedInstance = this;
			m_locMng = GetComponent<AdvLocManager>();
		}

		private void OnDestroy()
		{
			// Cleared only if this is still the shared instance, so a newer instance's Awake is
			// not undone.
			if( SharedInstance == this ) {
				SharedInstance = null;
			}
		}

		private IEnumerator Start()
		{
			m_UIMng.AddOnTapTalWindow( new EventDelegate( OnTapScreen ) );
			m_UIMng.AddOnTapLogBtn( new EventDelegate( OnTapLog ) );
			m_UIMng.AddOnTapSkipBtn( new EventDelegate( OnTapSkip ) );
			m_UIMng.AddTapClockBtnEvent( new EventDelegate( OnTapClock ) );
			m_UIMng.AddTapLogCloseBtnEvent( () => SetDispLog( false ) );
			m_UIMng.m_advMenu.Init( OnTapSkip, OnTapMenu );
			m_collSkipMovie.onClick.Add( new EventDelegate( OnTapScreen ) );
			SetActiveCollSkipMovie( false );

			string locName = GetLocName();
			if( string.IsNullOrEmpty( locName ) ) {
				Dbg.LogError( EDbgTag.eSystem, "no location for stage " + GameStateManager.Mission.SelectStage );
				yield break;
			}

			// The load coroutine's last yielded value is a bool reporting success, read through
			// load.Current after it finishes.
			IEnumerator load = m_locMng.LoadAdvLocData( locName );
			yield return StartCoroutine( load );
			if( !(bool)load.Current ) {
				Dbg.LogError( EDbgTag.eSystem, "location load failed: " + locName );
				yield break;
			}

			// The player is placed at the location's start marker before Init.
			m_player.transform.position = m_locMng.m_objPlayerStartPos.transform.position;
			m_player.transform.rotation = m_locMng.m_objPlayerStartPos.transform.rotation;
			m_player.Init();

			// NPCごとに通常・会敵アイコンを作る
			foreach( AdvNpc npc in m_locMng.NpcList ) {
				// Both icons are placed at the NPC's icon point projected into the current
				// camera's viewport.
				Vector3 pos = GetCurCamera().WorldToViewportPoint( npc.IconPos );
				npc.Icon = m_UIMng.CreateIcon( npc.gameObject, pos );
				npc.IconIsEnemy = m_UIMng.CreateIcon( npc.gameObject, pos, true );
			}
			m_locMng.SetScriptDataByProgress( false, false );

			m_UIMng.SetTime( GameStateManager.Mission.CurTime );
			SetSkyByIndex( AdvBG.cDefaultSkyIndex );
			m_isLoaded = true;

			MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );

			// A forced event may already have set m_curEvent through StartEvent, so search starts
			// only if none did.
			m_locMng.EventForceStart();
			if( m_curEvent == null ) {
				StartSearch();
			}
		}

		private void Update()
		{
			if( m_curEvent == null ) {
				if( m_isLoaded ) {
					UpdateSearch();
				}
				return;
			}
			if( m_isEventWait ) {
				return;
			}

			// A finished command is destroyed before the next line is read, so only one command
			// component exists at a time.
			if( m_execScript == null || m_execScript.IsEnd ) {
				if( m_execScript != null ) {
					Destroy( m_execScript );
					m_execScript = null;
				}
				NextCommand();
			}
			else if( IsSkip ) {
				m_execScript.Skip();
			}
		}

		//=========================================================================
		// イベント実行
		//=========================================================================
		public void StartEvent( AdvEvent ev )
		{
			// イベントは1つずつ。選択済みのデータでスクリプトを頭から流す
			if( m_curEvent != null || ev == null || ev.IsEmptyScriptData() ) {
				return;
			}

			// EventNpc is null when the event is not an NPC, because of the "as" cast.
			m_curEvent		= ev;
			EventNpc		= ev as AdvNpc;
			m_isEventEnd	= false;
			ev.InitNextExecCommnad();
			m_locMng.SetHideIcon();

			MissionInfo mission = GameStateManager.Mission;
			if( ev.IsCheckPoint ) {
				// 中断再開中はセクションのチェックポイントに着いたところから通常再生に戻る
				mission.CountCheckPoint++;
				// Example: with section NO 3 while suspended, the third checkpoint reached sets
				// IsSuspend false and normal play resumes from there.
				BRARIVEL.Net.Master.MstQuest.Section section = mission.GetCurMstSection();
				if( mission.IsSuspend && section != null && mission.CountCheckPoint >= section.NO ) {
					mission.IsSuspend = false;
				}
			}
			// The section start is sent once for a normal mission, when not resuming and not
			// already started; it blocks commands through m_isEventWait.
			if( !IsSpecialMission && !mission.IsSuspend && !mission.IsSectionStarted ) {
				StartCoroutine( WaitSectionStart() );
			}
		}

		public void StartNpcEvent( AdvNpc npc )
		{
			StartEvent( npc );
		}

		private IEnumerator WaitSectionStart()
		{
			m_isEventWait = true;
			yield return StartCoroutine( MissionManager.NetSectionStart() );
			m_isEventWait = false;
		}

		private void NextCommand()
		{
			// すぐ終わるコマンドは同じフレームで続けて流し、実行中のコマンドがあれば止まる
			while( !m_isEventEnd && m_curEvent.IsNextCommand() ) {
				AnalysisCommand( m_curEvent.GetCommand() );

				if( m_execScript != null && !m_execScript.IsEnd ) {
					return;
				}
				if( m_execScript != null ) {
					Destroy( m_execScript );
					m_execScript = null;
				}
			}
			// Reached when the lines run out or after "ev_end", so both end the event the same
			// way.
			EndEvent();
		}

		private void AnalysisCommand( string scr )
		{
			string[] data = scr.Split( ',' );
			string command = data[0];

			// Every line, including "ev_end" and unknown names, reports its command name to the
			// tutorial.
			TutorialController.UpdatePoint( "ADV_COMMAND_" + command );

			if( command == cEventEndCommand ) {
				m_isEventEnd = true;
				return;
			}

			// 知らないコマンド(選択肢のラベル、会敵情報など)は読み飛ばす
			Type type;
			if( !cCommandList.TryGetValue( command, out type ) ) {
				return;
			}

			// Example: "wait,1.5" gives command "wait" and args ["1.5"]; a line with no comma
			// gives an empty args array.
			string[] args = new string[data.Length - 1];
			Array.Copy( data, 1, args, 0, args.Length );
			m_execScript = gameObject.AddComponent( type ) as ScriptBase;
			// IsSkip is passed so a command started while skipping can begin in its skipped state.
			m_execScript.Init( args, IsSkip );
		}

		/// <summary>
		/// Moves on to the line after the next label line (a line holding only the label), e.g.
		/// "sel_1". Without that label the event runs to its end.
		/// </summary>
		public void JumpCommand( string label )
		{
			// Each GetCommand call consumes a line, including the matching label itself, so the
			// following read returns the line after the label. If no label matches, no lines
			// remain. This needs a running event, since m_curEvent is used without a null check.
			while( m_curEvent.IsNextCommand() ) {
				if( m_curEvent.GetCommand().Split( ',' )[0] == label ) {
					return;
				}
			}
		}

		private void EndEvent()
		{
			// IsSkip is reset here so that skipping covers only the event in which it was tapped.
			m_curEvent.SetEventIsDone( true );
			m_curEvent	= null;
			EventNpc	= null;
			IsSkip		= false;

			if( m_isStageEnd ) {
				LeaveStage();
				return;
			}

			// Events are reselected from the current progress, which the finished event may have
			// changed; EventForceStart can chain straight into another event.
			m_locMng.SetScriptDataByProgress( false, false );
			m_locMng.EventForceStart();
			if( m_curEvent == null ) {
				StartSearch();
			}
		}

		public void SetStageEnd()
		{
			m_isStageEnd = true;
			if( !IsSpecialMission ) {
				GameStateManager.Mission.ClearStage();
			}
		}

		private void LeaveStage()
		{
			m_isLoaded = false;
			if( !IsSpecialMission ) {
				// ミッションスクリプトの続きへ
				MissionManager.Resum();
				return;
			}

			// The settings are copied before EndAdv_SpecialMission clears them. The branches are
			// checked in order: start mission, then map, then home, then the previous scene.
			MissionInfo info	= Info_SpecialMission;
			bool isStartMission	= s_isStartMission;
			bool isReturnHome	= s_isReturnHome;
			bool isReturnMap	= s_isReturnMap;
			EndAdv_SpecialMission();

			if( isStartMission ) {
				SpecialMission.Map.Manager.GoSpecialMission( info );
			} else if( isReturnMap ) {
				Scenes.Change( ESceneID.eSPECIAL_MISSION_MAP );
			} else if( isReturnHome ) {
				Scenes.Change( ESceneID.eHOME );
			} else {
				Scenes.ChangeBack();
			}
		}

		private string GetLocName()
		{
			if( IsSpecialMission ) {
				return s_fileName;
			}
			SStageInfo info;
			// A stage with no entry gives null, and Start logs it and stops loading.
			if( GameStateManager.Mission.m_listStageInfo.TryGetValue( GameStateManager.Mission.SelectStage, out info ) ) {
				return info.locName;
			}
			return null;
		}

		//=========================================================================
		// 探索(イベントの無い間)
		//=========================================================================
		private void StartSearch()
		{
			m_UIMng.m_iconRoot.SetActive( true );
			m_locMng.SetIconPos();
			TutorialController.UpdatePoint( "ADV_ICON_ACTIVE" );
		}

		private void UpdateSearch()
		{
			// 移動中に触れたイベント
			if( m_player.HitEvent != null ) {
				// The hit is cleared before the event starts, so one contact does not start it
				// again next frame.
				AdvEvent hit = m_player.HitEvent;
				m_player.HitEvent = null;
				StartEvent( hit );
				return;
			}

			// タップしたイベントオブジェクト・出口(NPCはアイコンから)
			if( m_input == null || m_input.TouchPhase != TouchPhase.Ended || m_input.CastHits == null ) {
				return;
			}
			int progress = GameStateManager.Mission.GetMissionProgress();
			foreach( RaycastHit hit in m_input.CastHits ) {
				AdvEvent ev = hit.collider.GetComponent<AdvEvent>();
				// NPCs are skipped here because they are started through their icons. The exit is
				// skipped unless IsExitActive is set.
				if( ev == null || ev is AdvNpc || ( ev.gameObject == m_exit && !IsExitActive ) ) {
					continue;
				}
				// Only an event with data for the current mission progress starts; the first such
				// hit wins.
				if( ev.GetEventData( progress ) != null ) {
					StartEvent( ev );
					return;
				}
			}
		}

		public AdvNpc GetNpcByID( int id )
		{
			return m_locMng.NpcList.Find( npc => npc.Number == id );
		}

		//=========================================================================
		// UI操作
		//=========================================================================
		private void OnTapScreen()
		{
			if( m_execScript != null ) {
				m_execScript.BlockDisp();
			}
		}

		private void OnTapSkip()
		{
			if( m_curEvent != null ) {
				IsSkip = true;
			}
		}

		private void OnTapMenu( UIButton btnSkip )
		{
			// The menu's skip button is enabled only while an event is running.
			btnSkip.isEnabled = ( m_curEvent != null );
		}

		private void OnTapLog()
		{
			if( !IsEnableDispLog ) {
				return;
			}
			m_UIMng.OpenLogWindow();
			SetDispLog( true );
		}

		// ログ表示の切替を実行中のコマンドとLive2Dキャラに知らせる
		private void SetDispLog( bool sw )
		{
			gameObject.SendMessage( "SwitchDispLog", sw, SendMessageOptions.DontRequireReceiver );
			m_chara.gameObject.SendMessage( "SwitchDispLog", sw, SendMessageOptions.DontRequireReceiver );
		}

		private void OnTapClock()
		{
			StartCoroutine( SearchEnemy() );
		}

		// 時計タップで電索：会敵イベントを持つNPCを探し出す
		private IEnumerator SearchEnemy()
		{
			TutorialController.UpdatePoint( "ADV_TAP_CLOCK" );

			// The list is cleared first so that only enemy FX recorded by CreateFxEnemy after this
			// point are waited for.
			m_listEnemyFx.Clear();
			m_locMng.SetScriptDataByProgress( true );
			m_locMng.SetIconPos();
			// 登場演出がアニメ終了で消えるFXなら、消えるまで待つ
			if( AdvFxDefineManager.GetFxLifeSpanByIndex( m_fxEnemy ) == EFxLifeSpan.eAnimEnd ) {
				foreach( int objID in m_listEnemyFx ) {
					while( m_fxMng.IsAliveFx( m_fxEnemy, objID ) ) {
						yield return null;
					}
				}
			}

			TutorialController.UpdatePoint( "ADV_DISP_DENSAKU_END" );
		}

		public void SetActiveSkipBtn( bool active )
		{
			m_UIMng.m_TalkWindow.SetActiveSkipBtn( active );
		}

		public void SetActiveLogBtn( bool active )
		{
			m_UIMng.m_TalkWindow.SetActiveLogBtn( active );
		}

		public void SetEnableTapTalkWindow( bool enable )
		{
			m_UIMng.m_TalkWindow.SetEnableTapTalkWindow( enable );
		}

		public void SetActiveCollSkipMovie( bool active )
		{
			m_collSkipMovie.gameObject.SetActive( active );
		}

		public void SetActiveToonBack( bool active )
		{
			m_UIMng.m_toonBack.SetActive( active );
		}

		public void SetTalkingBallonnNpc( AdvNpc npc )
		{
			m_talkNpc = npc;
		}

		// 話しているNPCの頭上に会話中アイコンを出す
		public void SetActiveTalkIcon( bool active )
		{
			if( m_talkNpc == null || m_talkNpc.Icon == null ) {
				return;
			}
			// The icon is shown only when both the request and IsDispTalkBalloonIcon allow it;
			// otherwise it is hidden.
			active = active && IsDispTalkBalloonIcon;
			m_talkNpc.SetIconActive( active );
			if( active ) {
				m_talkNpc.Icon.DispTalkingIcon();
			}
		}

		//=========================================================================
		// キャラクター
		//=========================================================================
		public void SetActiveCharaRoot( bool active )
		{
			m_locMng.m_objNPCRoot.SetActive( active );
		}

		public void ResumCharaMotion()
		{
			foreach( AdvNpc npc in m_locMng.NpcList ) {
				AdvCharaMotion motion = npc.GetComponent<AdvCharaMotion>();
				if( motion != null ) {
					motion.Resume();
				}
			}
		}

		/// <summary>
		/// Shows Live2D character id with the emotion, fading in over inTime; a negative id fades the
		/// shown character out over outTime.
		/// </summary>
		public void SetLive2DChara( int id, Sys.EEmotion emotion, float inTime, float outTime, bool isTalk )
		{
			if( id < 0 ) {
				DelLive2DChara( outTime );
				return;
			}

			// A new model is loaded and faded in only when a different character is asked for or
			// none is shown. Otherwise only the emotion changes, with no fade.
			if( m_chara.CharaID != id || !m_chara.IsActive ) {
				Sys.Live2DCharaModel model = GetLive2DModel( id );
				if( model == null ) {
					// A model that fails to load leaves the current display untouched, including
					// the toon background.
					return;
				}
				m_chara.SetModel( model );
				m_chara.SetEmotion( emotion, true );
				m_chara.Fade( MaxCharaAlpha, inTime );
			} else {
				m_chara.SetEmotion( emotion );
			}
			m_chara.SetTalk( isTalk );
			SetActiveToonBack( true );
		}

		public void DelLive2DChara( float time = 0.0f )
		{
			if( m_chara.IsActive ) {
				// Fades to alpha 0; a time of 0 presumably hides at once.
				m_chara.Fade( 0.0f, time );
			}
		}

		private Sys.Live2DCharaModel GetLive2DModel( int id )
		{
			Sys.Live2DCharaModel model;
			// A cached null counts as missing, so a model that failed to load is requested again
			// on the next call.
			if( m_listModel.TryGetValue( id, out model ) && model != null ) {
				return model;
			}
			// Example: id 12 gives the path ending "live2d_Model_0012".
			string path = GameDefine.cPathLive2DAssetBase + "/live2d_Model_" + id.ToString( "D4" );
			// The load is synchronous, so the callback has set model (or left it null on error)
			// before it is cached below.
			AssetBundleManager.GetAssetSync( path, ( asset, isError ) => {
				if( isError || asset == null ) {
					return;
				}
				model = ( Instantiate( asset ) as GameObject ).GetComponent<Sys.Live2DCharaModel>();
			}, false );
			m_listModel[id] = model;
			return model;
		}

		//=========================================================================
		// カメラ・背景・エフェクト
		//=========================================================================
		public Camera GetCurCamera()
		{
			return m_locMng.GetCurCamera();
		}

		public void SetCameraByIndex( int index )
		{
			m_locMng.GetEvCamera( index );
			m_locMng.SetIconPos();
		}

		public void InactiveObjectCamera()
		{
			GetCurCamera().gameObject.SetActive( false );
		}

		public void SetSkyByIndex( int index )
		{
			m_bgMng.SetSkyTexture( index );
		}

		public void SetDispObject( string name, bool disp )
		{
			foreach( Transform child in m_locMng.m_stageMng.m_ObjectRoot.transform ) {
				// Instantiate adds "(Clone)" to object names in Unity, so both spellings match.
				// Every matching child is toggled, not only the first.
				if( child.name == name || child.name == name + "(Clone)" ) {
					child.gameObject.SetActive( disp );
				}
			}
		}

		public void SetBloom( bool bOn, int type )
		{
			m_locMng.SetBloom( bOn, type );
		}

		public void SetColorCorrection( bool bOn, int type )
		{
			m_locMng.SetColorCorrection( bOn, type );
		}

		public void SetSepiaTone( bool bOn )
		{
			m_locMng.SetSepiaTone( bOn );
		}

		// Live2Dキャラを描くカメラへの画面効果
		public void SetBloomLive2D( bool bOn, int type )
		{
			// These effects act on the camera that renders the Live2D character, not on the
			// location camera.
			GameObject cam = m_chara.m_sRenderCamera.gameObject;
			if( !bOn ) {
				m_locMng.OnSetBloom( false, cam );
				return;
			}
			// Example: type 3 loads "Adv2/ImageEffect/Bloom03". On a load error the camera is left
			// as it was.
			AssetBundleManager.GetAssetSync( "Adv2/ImageEffect/Bloom" + type.ToString( "D2" ), ( asset, isError ) => {
				if( !isError ) {
					m_locMng.OnSetBloom( true, cam, ( asset as GameObject ).GetComponent<Bloom>() );
				}
			}, false );
		}

		public void SetColorCorrectionLive2D( bool bOn, int type )
		{
			GameObject cam = m_chara.m_sRenderCamera.gameObject;
			if( !bOn ) {
				m_locMng.OnSetColorCorrection( false, cam );
				return;
			}
			AssetBundleManager.GetAssetSync( "Adv2/ImageEffect/Color" + type.ToString( "D2" ), ( asset, isError ) => {
				if( !isError ) {
					m_locMng.OnSetColorCorrection( true, cam, ( asset as GameObject ).GetComponent<ColorCorrectionCurves>() );
				}
			}, false );
		}

		public void SetSepiaToneLive2D( bool bOn )
		{
			m_locMng.OnSetSepiaTone( m_chara.m_sRenderCamera.gameObject, bOn );
		}

		public void CreateFx( int fxID, int objID, Vector3 pos, Transform parent )
		{
			m_fxMng.CreateFx( fxID, objID, pos, parent );
		}

		public void DeleteFx( int fxID, int objID )
		{
			m_fxMng.DeleteFx( fxID, objID );
		}

		// 会敵NPCの登場演出
		public void CreateFxEnemy( GameObject npc )
		{
			int objID = npc.GetComponent<AdvNpc>().Number;
			// Each NPC, keyed by its Number, gets at most one live enemy FX. Only new FX are
			// recorded for SearchEnemy to wait on.
			if( m_fxMng.IsAliveFx( m_fxEnemy, objID ) ) {
				return;
			}
			m_fxMng.CreateFx( m_fxEnemy, objID, Vector3.zero, npc.transform );
			m_listEnemyFx.Add( objID );
		}

		/// <summary>
		/// Enemy info of an event, from its "ex_data,type,element,level" line; null without one.
		/// </summary>
		public AdvEnemyData CreateExData( string[] scriptTextList )
		{
			if( scriptTextList == null ) {
				return null;
			}
			// Only the first "ex_data" line counts; later ones are ignored.
			foreach( string line in scriptTextList ) {
				string[] data = line.Split( ',' );
				if( data[0] != cExDataCommand ) {
					continue;
				}
				int[] value = new int[3];
				// Missing or unparsable fields stay 0. Example: "ex_data,5,2" gives type 5,
				// element 2 and level 0.
				for( int i = 0; i < value.Length && i + 1 < data.Length; i++ ) {
					int.TryParse( data[i + 1], out value[i] );
				}
				AdvEnemyData enemy = new AdvEnemyData();
				enemy.m_majinType		= value[0];
				enemy.m_fiveElements	= (GameDefine.EFiveElements)value[1];
				enemy.m_majinLv			= value[2];
				return enemy;
			}
			return null;
		}

		//=========================================================================
		// 演出
		//=========================================================================
		public void PlayBattleIn()
		{
			m_bgMng.SetBattleInTexture();
			m_battleEffect.gameObject.SetActive( true );
			m_battleEffect.StartBattleEffect();
		}

		public bool IsPlayBattleIn()
		{
			return m_battleEffect.IsPlay;
		}

		public bool PlayDiveMovie( AdvDiveMovieCtrl.EState start, AdvDiveMovieCtrl.EState end )
		{
			return m_diveMovie.Play( start, end );
		}

		public bool IsPlayDiveMovie()
		{
			return m_diveMovie.IsPlay;
		}

		public void DeleteDiveMovie()
		{
			m_diveMovie.gameObject.SetActive( false );
		}

		public GameObject GetFullScreenMovie()
		{
			// The movie is parented under the UI base root with its local position and scale
			// reset. The caller owns the returned object.
			GameObject movie = Instantiate( m_prfFullScreenMovie ) as GameObject;
			movie.transform.parent			= m_UIMng.m_baseRoot.transform;
			movie.transform.localPosition	= Vector3.zero;
			movie.transform.localScale		= Vector3.one;
			return movie;
		}
	}
}
