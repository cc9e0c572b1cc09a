/*
 * Turns a stage layout into one binary blob and back. The order is a StageLocData header, then
 * each NPC as its header followed by its events, then each event object the same way, then an exit
 * event when the header says there is one. Each WriteBinaryData writes marshalled structs in this
 * order, and each ReadBinalyData reads them back from an offset using counts stored in the
 * headers. The readers return the bytes consumed so the caller can advance. The SetParam methods
 * fill headers from Adv2 scene components and return how many events are checkpoints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;


namespace mission
{
/**
 * @class	EventData
 * @brief	イベント情報（ヘッダー＋配列）
 */
public class EventData
{
	/// <summary>
	/// An EventData is its header alone, so its binary form is exactly one marshalled SEventData.
	/// </summary>
	SEventData		m_header;

	/**
	* 
	* @brief	コンストラクタ
	* 
	**/
	public EventData()
	{
	}

	/** ヘッダー */
	public SEventData Header{
		get{ return m_header; }
		set{ m_header = value; }
	}


	/**
	* 
	* @brief	バイナリ化
	* @param[in] 	ms 書き込み先ストリーム
	**/
	public void	WriteBinaryData( MemoryStream ms )
	{
		// Marshal.SizeOf gives the unmanaged layout size, the same amount the reader steps past
		// for this record.
		int	sz	= Marshal.SizeOf(typeof(SEventData));
		
		// ヘッダー
		byte[]	buf	= Util.StructureToBytes(m_header,	sz);
		ms.Write(buf,	0,	sz);
	}

	/**
	* 
	* @brief	構築
	* @param[in] 	buffer 読み込み元バッファ
	* @return	読み込んだバイト数
	**/
	public int	ReadBinalyData( byte[] buffer,	int offset )
	{
		int	ret	= 0;
		int	sz;

		// ヘッダー
		sz		= Marshal.SizeOf(typeof(SEventData));
		m_header	= (SEventData)Util.BytesToStructure(buffer,	offset,	sz,	typeof(SEventData));

		// Only the returned count matters to callers, who advance their own offset by it.
		offset	+= sz;
		ret		+= sz;

		return	ret;
	}

	/**
	* 
	* @brief	セットパラメータ
	* @param[in] 	eventData	読み込みパラメータ
	**/
	public void	SetParam( Adv2.AdvEventData eventData )
	{
		// A new header replaces any earlier one, so fields not set below stay at their defaults.
		m_header						= new SEventData();
		m_header.unlockProgress			= (short)eventData.m_unlockProgress;
		m_header.lockProgress			= (short)eventData.m_lockProgress;
		// Only the script asset's name is stored, so m_script must be set.
		m_header.scriptName				= eventData.m_script.name;
		m_header.isEnemy				= eventData.m_isEnemy;
		m_header.isForce				= eventData.m_isForce;
		m_header.isImportant			= eventData.m_isImportant;

		//--------------------------------
		// Note: 0進度で遷移する奴は必ずチェックポイントとしておく。
		bool	force_cp				= (eventData.m_unlockProgress == 0)?(m_header.isForce == true):(false);

		// An event that opens at progress 0 and is forced becomes a checkpoint even when
		// m_isCheckPoint is false. Otherwise the flag is copied as 1 or 0.
		m_header.isCheckPoint			= (sbyte)((force_cp == true)
													?(1)
													:(eventData.m_isCheckPoint == true)?(1):(0));

	}

}

/**
 * @class	EvObjData
 * @brief	イベントオブジェクト情報（ヘッダー＋配列）
 */
public class	EvObjData
{
	SEvObjData					m_header;
	List< EventData >			m_eventList	= new List<EventData>();

	/**
	* 
	* @brief	コンストラクタ
	* 
	**/
	public EvObjData()
	{
	}

	/** ヘッダー */
	public SEvObjData Header{
		get{ return m_header; }
		set{ m_header = value; }
	}

	/** イベントリスト */
	public List< EventData >	EventList{
		get{ return m_eventList; }
	}

	/**
	* 
	* @brief	バイナリ化
	* @param[in] 	ms	書き込み先ストリーム
	**/
	public void	WriteBinaryData( MemoryStream ms )
	{
		int	sz	= Marshal.SizeOf(typeof(SNpcData));
		
		// ヘッダー
		byte[]	buf	= Util.StructureToBytes( m_header,	sz );
		ms.Write( buf,	0,	sz );

		// ４進度イベント
		foreach( var d in m_eventList ){
			d.WriteBinaryData(ms);
		}
	}

	/**
	* 
	* @brief	構築
	* @param[in] 	offset 読み込み開始位置
	* @return	読み込んだバイト数
	**/
	public int	ReadBinalyData( byte[] buffer, int offset)
	{
		int	ret	= 0;
		int	sz;

		// ヘッダー
		sz			= Marshal.SizeOf(typeof(SNpcData));
		m_header	= (SEvObjData)Util.BytesToStructure(buffer,	offset,	sz,	typeof(SEvObjData));
		offset		+= sz;
		ret			+= sz;

		// ４進度イベント
		m_eventList.Clear();
		// The list is cleared just before, so reading into a used instance does not append to old
		// events; the loop count comes from the header just read.
		for( int	loop=0; loop < m_header.eventNum; loop++ ){
			EventData	nv	= new EventData();
			
			sz			= nv.ReadBinalyData(buffer, offset);
			offset		+= sz;
			ret			+= sz;

			m_eventList.Add(nv);
		}

		return	ret;
	}

	/**
	* 
	* @brief	ヘッダー情報設定
	* @return	チェックポイント数
	**/
	public byte SetParam( Adv2.AdvHitEvent obj )
	{
		// Call this on a fresh instance. The event list is not cleared here, so a second call
		// appends while eventNum counts only the latest events.
		m_header						= new SEvObjData();

		m_header.position				= obj.gameObject.transform.localPosition;
		// Only the Y angle is kept; rotation about X and Z is dropped.
		m_header.eulerRot				= obj.gameObject.transform.localEulerAngles.y;
		m_header.hitSize				= obj.Colleder.size;
		m_header.eventNum				= obj.EventList.Length;

		byte	cpnum = 0;
		foreach( var d in obj.EventList ){
			EventData	e	= new EventData();
			e.SetParam(d);
			m_eventList.Add(e);

			// Counts events that came out as checkpoints, including forced ones at progress 0; the
			// byte count wraps past 255.
			if( e.Header.isCheckPoint == 1 ){
				cpnum++;
			}
		}

		return cpnum;
	}

};

/**
 * @class	NpcData
 * @brief	NPC情報（ヘッダー＋配列）
 */
public class	NpcData
{
	SNpcData					m_header;
	List< EventData >			m_eventList	= new List<EventData>();

	/**
	* 
	* @brief	コンストラクタ
	* 
	**/
	public NpcData()
	{
	}

	/** ヘッダー */
	public SNpcData Header{
		get{ return m_header; }
		set{ m_header = value; }
	}

	/** イベントリスト */
	public List< EventData >	EventList{
		get{ return m_eventList; }
	}

	/** 生成したNPC */
	public UnityEngine.GameObject	resource;

	/// <summary>
	/// These read straight from the header, so they reflect the last SetParam or read.
	/// </summary>
	public string	fname		{ get{ return m_header.modelName; } }
	public UnityEngine.Vector3	position	{ get{ return m_header.position; } }
	public float	eulerRot	{ get{ return m_header.eulerRot; } }
	public int		id			{ get{ return m_header.resType; } }
	public int		number		{ get{ return m_header.npcNumber; } }

	/**
	* 
	* @brief	バイナリ化
	* @param[in] 	ms 書き込み先ストリーム
	**/
	public void	WriteBinaryData( MemoryStream ms )
	{

		int	sz	= Marshal.SizeOf(typeof(SNpcData));
		
		// ヘッダー
		byte[]	buf	= Util.StructureToBytes(m_header,	sz);
		ms.Write(buf,	0,	sz);

		// ４進度イベント
		foreach( var d in m_eventList ){
			d.WriteBinaryData(ms);
		}
	}

	/**
	* 
	* @brief	構築
	* @param[in] 	buffer 読み込み元バッファ
	* @return	読み込んだバイト数
	**/
	public int	ReadBinalyData( byte[] buffer, int offset)
	{
		int	ret	= 0;
		int	sz;

		// ヘッダー
		sz			= Marshal.SizeOf(typeof(SNpcData));
		m_header	= (SNpcData)Util.BytesToStructure(buffer,	offset,	sz,	typeof(SNpcData));
		offset		+= sz;
		ret			+= sz;

		// ４進度イベント
		m_eventList.Clear();
		for( int	loop=0; loop < m_header.eventNum; loop++ ){
			EventData	nv	= new EventData();
			
			sz			= nv.ReadBinalyData(buffer, offset);
			offset		+= sz;
			ret			+= sz;

			m_eventList.Add(nv);
		}

		return	ret;
	}


	/**
	* 
	* @brief	ヘッダー情報設定
	* @return	チェックポイント数
	**/
	public byte SetParam( Adv2.AdvNpc npc )
	{
		m_header						= new SNpcData();
		m_header.modelName				= npc.gameObject.name;
		// SetParam always stores resType 0, so id reads 0 for NPCs built this way.
		m_header.resType				= 0;
		m_header.position				= npc.gameObject.transform.localPosition;
		m_header.eulerRot				= npc.gameObject.transform.localEulerAngles.y;

		m_header.isEnemy				= npc.IsEnemy;
		m_header.enemyLv				= npc.EnemyLv;
		// Number is narrowed to short, so values outside its range wrap.
		m_header.npcNumber				= (short)npc.Number;

		m_header.eventNum				= npc.EventList.Length;

		byte	cpnum = 0;
		foreach( var d in npc.EventList ){
			EventData	e	= new EventData();
			e.SetParam(d);
			m_eventList.Add(e);

			if( e.Header.isCheckPoint == 1 ){
				cpnum++;
			}
		}

		return cpnum;
	}

}

/**
 * @class	StageLocData
 * @brief	ステージ情報
 */
public class	StageLocData
{
	SStageLocData				m_locHeader;
	EventData					m_exitEvent;
	/// <summary>
	/// Both lists are owned here. NpcList can be replaced through its setter, while EvObjList can
	/// only be changed in place.
	/// </summary>
	List< NpcData >				m_npcList	= new List<NpcData>();
	List< EvObjData >			m_objList	= new List<EvObjData>();

	/**
	* 
	* @brief	コンストラクタ
	* 
	**/
	public StageLocData()
	{
	}

	/** ヘッダー */
	public SStageLocData Header{
		get{ return m_locHeader; }
		set{ m_locHeader = value; }
	}

	/** ＮＰＣリスト */
	public List< NpcData >	NpcList{
		get{ return m_npcList; }
		set{ m_npcList = value; }
	}

	/** オブジェクトリスト */
	public List< EvObjData >	EvObjList{
		get{ return m_objList; }
	}

	/** 脱出イベント */
	public EventData	ExitEvent{
		get{ return m_exitEvent; }
		set{ m_exitEvent = value; }
	}


	/**
	* 
	* @brief	バイナリ化
	* @param[in] 	ms 書き込み先ストリーム
	**/
	public void	WriteBinaryData( MemoryStream ms )
	{
		// Both counts are refreshed from the lists before writing, so the reader's loops match.
		// m_exitDataNum is not refreshed and has to be set through Header together with ExitEvent.
		m_locHeader.m_npcNum		= (Int32)m_npcList.Count;
		m_locHeader.m_objNum		= (Int32)m_objList.Count;
		int	sz	= Marshal.SizeOf(typeof(SStageLocData));
		
		// ヘッダー
		byte[]	buf = Util.StructureToBytes( m_locHeader, sz );
		ms.Write( buf, 0, sz);

		// ＮＰＣリスト
		foreach( var d in m_npcList ){
			d.WriteBinaryData(ms);
		}
		// オブジェクトリスト
		foreach( var d in m_objList ){
			d.WriteBinaryData(ms);
		}

		// 脱出イベント
		if( m_locHeader.m_exitDataNum != 0 ){
			m_exitEvent.WriteBinaryData(ms);
		}
	}

	/**
	* 
	* @brief	構築
	* @param[in] 	buffer 読み込み元バッファ
	* @return	読み込んだバイト数
	**/
	public int	ReadBinalyData( byte[] buffer, int offset)
	{
		int	ret	= 0;
		int	sz;

		// ヘッダー
		sz			= Marshal.SizeOf(typeof(SStageLocData));
		m_locHeader	= (SStageLocData)Util.BytesToStructure(buffer,	offset,	sz,	typeof(SStageLocData));
		offset		+= sz;
		ret			+= sz;

		// ＮＰＣリスト
		m_npcList.Clear();
		// NPCs are read before objects and the exit event, in the same order the writer uses; a
		// change to one side must be matched on the other.
		for( int	loop=0; loop < m_locHeader.m_npcNum; loop++ ){
			NpcData	nv	= new NpcData();
			
			sz			= nv.ReadBinalyData(buffer, offset);
			offset		+= sz;
			ret			+= sz;

			m_npcList.Add(nv);
		}
		// オブジェクトリスト
		m_objList.Clear();
		for( int	loop=0; loop < m_locHeader.m_objNum; loop++ ){
			EvObjData	nv	= new EvObjData();
			
			sz			= nv.ReadBinalyData(buffer, offset);
			offset		+= sz;
			ret			+= sz;

			m_objList.Add(nv);
		}
		// 脱出イベント
		if( m_locHeader.m_exitDataNum != 0 ){
			m_exitEvent	= new EventData();

			sz			= m_exitEvent.ReadBinalyData(buffer, offset);
			offset		+= sz;
			ret			+= sz;
		}

		return	ret;
	}

}



}
