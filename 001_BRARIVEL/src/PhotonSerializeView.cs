/*
 * Keeps one player's number, ready, battle and master-client flags and map position in sync over
 * Photon's serialization stream, and receives RPCs that it mostly forwards to the CoopPlayManager
 * or PhotonDataBase singletons, skipping them when the singleton is absent. The writer sends
 * values in a fixed order and the reader takes them back in that same order. A boolean tells the
 * reader whether a position follows, and a received position moves this player's piece on the
 * co-op map. Update retries the name-banner refresh every frame until it succeeds, and OnDestroy
 * posts a leave entry to the battle log and releases battle-area state.
 */
using UnityEngine;
using System.Linq;


public class PhotonSerializeView : Photon.MonoBehaviour
{

	private RescueManager m_rescueManager = null;
	private PhotonPlayer m_player = null;
	private PhotonDataBase.ePlayerNum m_playerNum = PhotonDataBase.ePlayerNum.NONE;
	private bool m_isFirstBattle = true;
	private bool m_isBattle = false;
	private int m_spotNum = 0;
	private Vector3 m_position = Vector3.zero;
	private int m_spotId = 0;

	private bool initializedNameBanner = false;

	public PhotonDataBase.ePlayerNum PlayerNum
	{
		get{return m_playerNum;}
		set{m_playerNum = value;}
	}

	public bool IsFirstBattle
	{
		get{return m_isFirstBattle;}
		set{m_isFirstBattle = value;}
	}

	public bool IsBattle {
		get { return m_isBattle; }
	}

	public int SpotNum {
		get { return m_spotNum; }
	}

	public Vector3 Position {
		get { return m_position; }
	}

	public int SpotId {
		get { return m_spotId; }
	}

	public bool IsReady { get; set; }

	public bool IsMasterClient { get; set; }

	// Use this for initialization
	void Awake ()
	{
		// The RescueManager is found by object name and stays null if that object is missing;
		// setManager can fetch it again later.
		if( GameObject.Find ("root_rescueanim") != null ){
			m_rescueManager = GameObject.Find ("root_rescueanim").GetComponent<RescueManager> ();
		}

		// The owner is cached here because OnDestroy and UpdateNameBanner need the owner's ID
		// after Awake.
		PhotonView component = this.gameObject.GetComponent<PhotonView> ();
		m_player = component.owner;
	}

	void OnDestroy()
	{
		// The message kind is 6 when a CoopPlayManager exists and reports lobby, otherwise 5, and
		// GetBattleLogText turns it into text through SetBattleLogLabel.
		int mess_kind = ( CoopPlayManager.GetInst() != null && CoopPlayManager.GetInst().IsLobby ) ? 6 : 5;
		NW_BattleController nw_bc = this.gameObject.GetComponent<NW_BattleController>();
		// No log entry is written for a player without a name.
		if( !string.IsNullOrEmpty( nw_bc.m_playerName ) )
		{
			this.SetBattleLogLabel( (int)m_playerNum, mess_kind, nw_bc.m_playerName + "隊" );
		}

		if( PhotonDataBase.GetInst() != null )
		{
			PhotonDataBase.GetInst().CheckBattleAreaLeader(nw_bc.m_battleAreaNo, nw_bc);

			// The owner's Photon ID is turned into a player-list index before friend units are
			// destroyed.
			int id = PhotonDataBase.GetListIndexByOwnerId(m_player.ID);
			nw_bc.DestroyFriendUnitNotOwners(id);
		}
	
	}

	// Update is called once per frame
	void Update ()
	{
		// Once UpdateNameBanner returns true, the flag stops all further calls.
		if( !this.initializedNameBanner ) this.initializedNameBanner = this.UpdateNameBanner();
	}

	/// <summary>
	/// Returns true when the work is finished (not co-op play, or the banner request was sent), and
	/// false to try again next frame when there is no owner yet or the entry player IDs are not
	/// ready.
	/// </summary>
	bool UpdateNameBanner()
	{
      if(this.m_player == null) return false;
      if( !GameStateManager.IsCoopPlay ) return true;
      if( !PhotonDataBase.GetInst().IsReadyEntryPlayerIdArr( this.m_player ) ) return false;

      CoopPlayManager.GetInst().UpdateNameBanner_Req();

      return true;
	}


	void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info )
	{
		if (stream.isWriting) {
			//送信
			stream.SendNext( m_playerNum );
			stream.SendNext( IsReady );
			stream.SendNext( m_isBattle );
			stream.SendNext( IsMasterClient );

			// The flag is true only when the local CoopPlayManager has a non-null piece at this
			// player's index, and only then does a Vector3 follow it.
			if( HasPlayerPiece( CoopPlayManager.GetInst(), (int)m_playerNum ) )
			{
				stream.SendNext( true );
				stream.SendNext( m_position ); //位置通知
			}
			else
			{
				stream.SendNext( false );
			}
		} else {
			//受信
			PhotonDataBase.ePlayerNum num = ( m_playerNum = (PhotonDataBase.ePlayerNum)((int)stream.ReceiveNext()) );
			if( num == PhotonDataBase.ePlayerNum.NONE ) return;

			this.IsReady = (bool)stream.ReceiveNext();
			this.m_isBattle = (bool)stream.ReceiveNext() ;
			this.IsMasterClient = (bool)stream.ReceiveNext();

			if( (bool)stream.ReceiveNext() )
			{
				object objPosition = stream.ReceiveNext();
				if( objPosition != null )
				{
					m_position = (Vector3)objPosition;
					// A magnitude above 1 is required, so positions near the origin, such as (0.5,
					// 0.5, 0) with magnitude about 0.71, or the default Vector3.zero, never move
					// the piece.
					if( m_position.magnitude > 1f && HasPlayerPiece( CoopPlayManager.GetInst(), (int)num ) )
					{
						CoopPlayManager.GetInst().PlayerPieceObj[(int)num].transform.localPosition = m_position;
					}
				}
			}
		}
	}

	void OnPhotonInstantiate( PhotonMessageInfo info )
	{
	}

	/// <summary>
	/// Checks the manager, the piece list, the index bounds and the entry itself. Sending and
	/// applying a position both depend on this check.
	/// </summary>
	private static bool HasPlayerPiece( CoopPlayManager cpm, int index )
	{
		return cpm != null && cpm.PlayerPieceObj != null && index >= 0 && index < cpm.PlayerPieceObj.Count() && cpm.PlayerPieceObj[index] != null;
	}

	/// <summary>
	/// Spot IDs are one-based: with 5 spots, IDs 1 to 5 pass and map to SpotPoints[0] to
	/// SpotPoints[4], while 0 and 6 are rejected.
	/// </summary>
	private static bool IsSpotIdInRange( CoopPlayManager cpm, int spotId )
	{
		return cpm != null && cpm.SpotPoints != null && spotId > 0 && spotId <= cpm.SpotPoints.Count();
	}

	public void setManager()
	{
		m_rescueManager = GameObject.Find ("root_rescueanim").GetComponent<RescueManager> ();
	}

	[PunRPC]
	public void InitPlayerInfo( int index )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().InitPlayerInfo( index );
	}

	[PunRPC]
	public void SetPlayerInfo( int index )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().SetPlayerInfo( index );
	}

   [PunRPC]
   public void SetPlayerFriendSet2( int playerNum )
   {
      if( CoopPlayManager.GetInst() != null ) CoopPlayManager.GetInst().UpdateNameBanner_Req();
   }

   [PunRPC]
	public void ShowPlayerPiece( int index )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().ShowPlayerPiece( index );
	}

	[PunRPC]
	public void HidePlayerPiece( int index )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().HidePlayerPiece( index );
	}

	[PunRPC]
	public void SetBattleLogLabel_SameSpot( int playerNum, int mesKind, string text )
	{
		// The local player always sees its own message, and sees another player's message only
		// when PhotonDataBase reports the same spot ID for both.
		PhotonDataBase.ePlayerNum player = PhotonDataBase.GetInst().GetLocalPlayerNum();
		if( player != (PhotonDataBase.ePlayerNum)playerNum )
		{
			if( PhotonDataBase.GetInst().GetSpotId( player ) != PhotonDataBase.GetInst().GetSpotId( (PhotonDataBase.ePlayerNum)playerNum ) )
			{
				return;
			}
		}
		this.SetBattleLogLabel( playerNum, mesKind, text );
	}

	[PunRPC]
	public void SetBattleLogLabel( int playerNum, int mesKind, string text )
	{
		
		// One formatted line is written to both the CoopPlayManager chat and the Multiplay_Chat
		// log, to each one only if it exists.
		string str = string.Empty + CoopPlayManager.GetBattleLogText( (PhotonDataBase.ePlayerNum)playerNum, (PlayerPiece.eMessageKind)mesKind, text );
		if( null != CoopPlayManager.GetInst() )
		{
			
			CoopPlayManager.GetInst().CreateChatLog( string.Empty, str,-1, string.Empty  );
		}
		if( null != Multiplay_Chat.GetInst() )
		{
			Multiplay_Chat.GetInst().CreateChatLog( string.Empty, str, -1,true, string.Empty );
		}
	}

	[PunRPC]
	public void SetTime( float limitTime )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().SetTime( limitTime );
	}

	[PunRPC]
	public void ShowNavi( string playerName )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().ShowNavi( playerName );
	}
	[PunRPC]
	public void HideNavi()
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().HideNavi();
	}

	[PunRPC]
	public void OnAttack()
	{
		if( CoopPlayManager.GetInst() == null ) return;
		// Closing the Photon room before the attack starts keeps new players from joining it.
		PhotonNetwork.room.open = false;

		CoopPlayManager.GetInst().OnAttack();
	}
	
	[PunRPC]
	public void RemoveAllArrow( int playerNum )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().RemoveAllArrow( (PhotonDataBase.ePlayerNum)playerNum );
	}

	[PunRPC]
	public void RemoveCapture( int removedPlayerNum, int spotId )
	{
		PhotonDataBase manager = PhotonDataBase.GetInst();
		if( manager == null ) return;

		// Looks for any other player still in battle at this spot. If one is found, the capture is
		// kept and nothing changes.
		PhotonUserData pud = manager.GetPhotonPlayerList().Find( (PhotonUserData p) =>
		{
			if( p == null ) return false;
			PhotonSerializeView view = p.GetComponent<PhotonSerializeView>();
			if( view == null ) return false;
			if( removedPlayerNum == (int)view.PlayerNum ) return false;
			if( !view.IsBattle ) return false;

			NW_BattleController nw = p.GetComponent<NW_BattleController>();
			if( nw == null ) return false;
			if( nw.m_battleAreaNo != spotId ) return false;

			return true;
		} );

		if( pud != null ) return;
		// Reached only when no other player is fighting at the spot, so the icon and the capture
		// are reset together.
		manager.SetSpotIconType( spotId, 99);

		CoopPlayManager cpm = CoopPlayManager.GetInst();
		if( cpm != null ) cpm.RemoveCapture( spotId );
	}

	[PunRPC]
	public void OnSpot( int playerNum, int startId, int endId )
	{
		// IDs below 1 are not valid one-based spot IDs and are ignored.
		if( startId <= 0 || endId <= 0 ) return;
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().OnSpot( (PhotonDataBase.ePlayerNum)playerNum, startId, endId );
	}

	[PunRPC]
	public void DrawArrows( int playerNum)
	{
		if( CoopPlayManager.GetInst() == null ) return;
		// The start spot is taken as playerNum + 1, so player number 0 draws from spot 1. The
		// two-argument overload lets the caller give the start spot instead.
		CoopPlayManager.GetInst().DrawArrows( playerNum + 1, (PhotonDataBase.ePlayerNum)playerNum );
	}

	[PunRPC]
	public void DrawArrows(int playerNum, int startId)
	{
		if (CoopPlayManager.GetInst() == null) return;
		CoopPlayManager.GetInst().DrawArrows( startId, (PhotonDataBase.ePlayerNum)playerNum );
	}

	[PunRPC]
	public void LoadSpotIconType( int type, int spotId )
	{
		if( spotId <= 0 ) return;
		CoopPlayManager cpManager = CoopPlayManager.GetInst();
		if( cpManager == null ) return;
		if( !IsSpotIdInRange( cpManager, spotId ) ) return;

		// Converts the one-based ID to an array index. Icon type 0 also makes the map redraw its
		// roads.
		Spot spot = cpManager.SpotPoints[ spotId - 1 ];
		spot.LoadSpotIconType( type, false );

		if( cpManager.ViewCoopMap != null && type == 0 )
		{
			cpManager.ViewCoopMap.ChangeRoad();
		}
	}

	[PunRPC]
	public void CallRescue( int spotId )
	{
		// Only the owning client broadcasts the log entry, so all clients get one entry rather
		// than one per client. Every client still marks the spot and adds the rescue.
		if( photonView.isMine )
		{
			PhotonDataBase.GetInst().PhotonView.RPC( "SetBattleLogLabel", PhotonTargets.All, (int)m_playerNum, 3, string.Empty );
		}
		if( CoopPlayManager.GetInst() != null && IsSpotIdInRange( CoopPlayManager.GetInst(), spotId ) )
		{
			// The rescue is recorded with the text of the spot's coordinate label.
			GameObject gameObject = CoopPlayManager.GetInst().SpotPoints[ spotId - 1 ].transform.Find("Lab_coordinates").gameObject;
			string coord = gameObject.GetComponent<UILabel>().text;
			Spot spot = CoopPlayManager.GetInst().SpotPoints[ spotId - 1 ];
			spot.LoadSpotIconType(3, false);
			
			if( m_rescueManager != null )
			{
				m_rescueManager.AddRescue( coord , spotId );
			}
		}
	}

	[PunRPC]
	public void NoticeClear()
	{
      PhotonDataBase.GetInst().IsGameClear = true;
	}

	[PunRPC]
	public void NoticeFinishRequested()
	{
      PhotonDataBase.GetInst().IsFinishRequested = true;
	}

	public void SetIsBattle( bool isBattle)
	{
		m_isBattle = isBattle;
	}

	[PunRPC]
	public void SetSpotNum( int spotNum )
	{
		m_spotNum = spotNum;
	}

	public void SetPosition( Vector3 pos )
	{
		m_position = pos;
	}

	[PunRPC]
	public void SetSpotId( int playerNum, int spotId )
	{
		// This RPC carries a player number, and only the view whose PlayerNum matches it stores
		// the spot ID.
		if( (int)this.PlayerNum == playerNum ) m_spotId = spotId;
	}

	[PunRPC]
	public void SetCoopMessage( string msg )
	{
		if( CoopPlayManager.GetInst() == null ) return;
		CoopPlayManager.GetInst().SetMessage( msg );
	}

	[PunRPC]
	public void SetCoopReady( int playerNum, bool isBattle )
	{
		if( PhotonDataBase.GetInst() != null ) CoopPlayManager.GetInst().SetCoopReady( playerNum, isBattle );
	}

	[PunRPC]
	private void SetFirstConquerSpot( int spotID, PhotonMessageInfo info )
	{
		// FirstConquerSpot is written only while it is negative, so the first call wins and later
		// calls are ignored.
		if( PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().FirstConquerSpot < 0 )
		  PhotonDataBase.GetInst().FirstConquerSpot = spotID;
	}

	[PunRPC]
	public void SetIsSpotHaveBattle( int spotID, int val, PhotonMessageInfo info )
	{
		if( PhotonDataBase.GetInst() != null )
			PhotonDataBase.GetInst().SetIsSpotHaveBattle( spotID, val );
	}

	[PunRPC]
	private void SetGameTime( float time )
	{
		if( PhotonDataBase.GetInst() == null ) return;
		PhotonDataBase.GetInst().SetGameTime( time );
	}

	[PunRPC]
	private void SetOccupied( int spotId )
	{
		if( PhotonDataBase.GetInst() == null ) return;
		PhotonDataBase.GetInst().SetOccupied( spotId );
	}

	[PunRPC]
	private void SetSpotIconType( int spotId, int iconType )
	{
		if( PhotonDataBase.GetInst() == null ) return;
		PhotonDataBase.GetInst().SetSpotIconType( spotId, iconType );
	}

	[PunRPC]
	private void SetPlayerIds( int[] ids )
	{	
		PhotonDataBase.SetPlayerIds( ids );
	}

	[PunRPC]
	private void OnQuestStartRequestFinished()
	{
		if( CoopPlayManager.GetInst() != null ) CoopPlayManager.GetInst().IsQuestStartFinished = true;
	}
}
