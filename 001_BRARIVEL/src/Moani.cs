/*
 * Plays back a camera animation read from a binary asset under Resources/Moani. Load parses a
 * header, an offset table and per-object records, keeping the keys of the first target camera
 * object, the keys of the object it names as its target, and a world key that sets the yaw of the
 * World child. Once Play starts, Update advances a frame counter at 30 frames per second and,
 * separately for camera and target, either steps to the next key or interpolates between the
 * current pair. It then flips z, places World/Position and World/Target, and points the camera at
 * the target. Load must come before Play, and SetCamera before the first playing Update.
 */
using UnityEngine;

public class Moani : MonoBehaviour {
	/// <summary>ヘッダ</summary>
	private MAFHEADER m_header;

	/// <summary>オブジェクトキー</summary>
	private MAFOBJKEY_TC[] m_ObjKey;

	/// <summary>ターゲットく</summary>
	private MAFOBJKEY_O[] m_targetKey;

	/// <summary>ワールドキー</summary>
	private MAFOBJKEY_O m_worldKey;

	/// <summary>モーション再生中かどうか</summary>
	private bool m_play = false;

	/// <summary>カメラのオブジェクト（コンポーネント）</summary>
	private Camera m_camera;

	/// <summary>カメラ回転初期化値</summary>
	private Quaternion m_cameraDefRotation = Quaternion.identity;

	/// <summary>カメラフィールドオブビュー初期化値</summary>
	private float m_cameraDefFov = 60.0f;

	/// <summary>再生中のカメラキー</summary>
	private int m_nowKey;

	/// <summary>現在のカメラフレーム</summary>
	private float m_frame;

	/// <summary>前キーフレームからの差分</summary>
	private float m_tmpFrame;

	/// <summary>オフセットテーブル</summary>
	private MAFOFFSET m_offsetTable;

	/// <summary>カメラのキー数</summary>
	private int m_cameraKeyNum;			// カメラのキー数

	/// <summary>現在再生しているターゲットのキー番号</summary>
	private int m_nowTargetKey;

	/// <summary>前フレームからの差分</summary>
	private float m_tmpTargetFrame;

	/// <summary>ターゲットのキー数</summary>
	private int m_targetKeyNum;

	/// <summary>ターゲットの移動場所</summary>
	private Vector3 m_targetPos;

	/// <summary>ベース位置のターゲット</summary>
	private GameObject m_basePositionTarget;

	/// <summary>
	/// m_cameraObjNo is the index of the target camera object in the offset table, and
	/// m_targetObjNo is the index that object stores in m_Param for its target. m_targetObjNo stays
	/// 0 if Load finds no target camera.
	/// </summary>
	private int m_cameraObjNo;
	private int m_targetObjNo;

	/// <summary>ターゲット座標へのオブジェクト</summary>
	private GameObject m_target;

	/// <summary>ワールド座標へのオブジェクト</summary>
	private GameObject m_position;

	/// <summary>主人公の位置座標へのオブジェクト</summary>
	private GameObject m_world;

	// =============================== オブジェクトタイプ ===============================
	/// <summary>定義されているオブジェクトの種類</summary>
	public enum eMAFOBJ {
		/// <summary>
		/// These values are matched against the m_Kind byte of each MAFOBJHEAD, and Load tests only
		/// TCAM explicitly.
		/// </summary>
		eMAFOBJKIND_OBJ 	= 0x0000,
		eMAFOBJKIND_FCAM	= 0x0001,
		eMAFOBJKIND_TCAM	= 0x0002,
		eMAFOBJKIND_FLIG	= 0x0003,
		eMAFOBJKIND_TLIG	= 0x0004,
		eMAFOBJKIND_ALIG	= 0x0005,

		_eMAFOBJKIND_SUU	,
	};


	// =============================== 構造体定義 ===============================
	// これでファイル読み込みしてデータをロードする
	private struct MAFHEADER
	{
		/// <summary>アニメバージョン</summary>
		public	byte	m_Version;			// 0-0
		/// <summary>バイトオーダー</summary>
		public	byte	m_Endian;			// 1-1
		/// <summary>予約</summary>
		public	ushort	m_Reserved;			// 2-3
		/// <summary>フレーム長</summary>
		public	short	m_FrameLen;			// 4-5
		/// <summary>オブジェクト数</summary>
		public	short	m_ObjLen;			// 6-7
	};

	/// <summary>
	/// This header sits at each object's offset, and m_KeyLen key records follow it back to back.
	/// Key k therefore starts at the object offset + SizeOf(MAFOBJHEAD) + k times the key size.
	/// </summary>
	private struct MAFOBJHEAD
	{
		public	short	m_ParentNo;			// 0-1
		public	short	m_BaseNo;			// 2-3
		public	ushort	m_KeyLen;			// 4-5
		public	byte	m_Kind;				// 6-6
		public	byte	m_Flag;				// 7-7
		public	uint	m_Param;			// 8-11
	};

	// 共通ヘッダ
	private	struct MAFOBJKEYHEAD
	{
		public	ushort	m_Frame;			// 00-01
		public	ushort	m_Reserved;			// 02-03
	};

	//	MAFOBJKIND_FCAM	固定カメラ
	private struct MAFOBJKEY_FC
	{
		public	MAFOBJKEYHEAD	sHead;		// 00-03
		public	Vector3			m_sPos;		// 04-15
		public	Vector3			m_sRot;		// 16-27
		public	Vector3			m_sScale;	// 28-39
		public	float			m_Visible;	// 40-43
		public	float			m_Fov;		// 44-47
		public	float			m_DofA;		// 48-51
		public	float			m_DofZ;		// 52-55
	};

//	MAFOBJKIND_OBJ	固定オブジェクト
//	MAFOBJKIND_FLIG	固定オブジェクト
//	MAFOBJKIND_TLIG	固定オブジェクト
//	MAFOBJKIND_ALIG	固定オブジェクト
	private struct MAFOBJKEY_O
	{
		public	MAFOBJKEYHEAD	sHead;		// 00-03
		public	Vector3			m_sPos;		// 04-15
		public	Vector3			m_sRot;		// 16-27
		public	Vector3			m_sScale;	// 28-39
		public	float			m_Visible;	// 40-43
		public	Vector2			m_sUV;		// 44-51
	};

//	MAFOBJKIND_TCAM	ターゲット付カメラ
//	MAFOBJKIND_TLIG	ターゲット付オブジェクト
	private struct MAFOBJKEY_TC
	{
		public	MAFOBJKEYHEAD	sHead;		// 00-03
		public	Vector3			m_sPos;		// 04-15
		public	float			m_Rol;		// 16-35
		public	Vector3			m_sScale;	// 36-47
		public	float			m_Visible;	// 48-51
		public	float			m_Fov;		// 52-55
		public	float			m_DofA;		// 56-59
		public	float			m_DofZ;		// 60-63
	};

	/// <summary>ファイルオフセットテーブル定義</summary>
	private struct MAFOFFSET
	{
		/// <summary>
		/// m_Return is the first uint after the file header. m_Object holds each object's byte
		/// offset from the start of the asset data.
		/// </summary>
		public	uint	m_Return;					// 返し値テーブル
		public	uint[]	m_Object;					// オブジェクト
	};


	/// <summary>返し値テーブルの構造</summary>
	private struct MAFRETURNHEAD
	{
		private	ushort	m_KeyLen;					// キー数
		private	ushort	m_Reserved;					// 予約
	};

	/// <summary>返し値テーブルの構造</summary>
	private struct MAFRETURNKEY
	{
		private	ushort	m_Frame;					// キー数
		private	ushort	m_Value;					// 予約
	};


	// ========================================== 関数 ========================================== 
	/// <summary>初期化処理</summary>
	void Start () {
		// Start only clears playback state, and nothing plays until Load and Play are called.
		Reset();
	}

	/// <summary>リセット</summary>
	public void Reset()
	{
		// Clears the counters and key indexes but keeps the loaded keys, the camera's current pose
		// and m_targetPos, so after a stop the camera stays where it last was.
		m_nowKey = 0;
		m_frame = 0.0f;
		m_tmpFrame = 0.0f;

		// ターゲット初期化
		m_nowTargetKey = 0;
		m_tmpTargetFrame = 0.00f;
		m_play = false;
	}

	/// <summary>
	/// カメラリセット
	/// </summary>
	private void ResetCamera()
	{
		// Restores the rotation and field of view held in the default fields, which are identity
		// and 60.
		this.m_camera.transform.rotation = this.m_cameraDefRotation;
		this.m_camera.fieldOfView = this.m_cameraDefFov;
	}

	/// <summary>毎フレーム座標計算</summary>
	void Update () {
		// モーション再生
		if(m_play)
		{
			// 1秒間に30フレームの割合で再生
			m_frame += 30.0f * Time.deltaTime;
			// m_frame is absolute and is compared with key frames. The two tmp counters measure
			// time since the last key change and drive interpolation. At 60 fps each update adds
			// 0.5 frames.
			m_tmpFrame += 30.0f * Time.deltaTime;
			m_tmpTargetFrame += 30.0f * Time.deltaTime;

			// ターゲット
			if(m_nowTargetKey < m_targetKeyNum - 1) {
				// Starting from the current key, each pass either advances to key i+1 once its
				// frame is reached, or interpolates between the current key and the next. Because
				// advancing repeats inside the loop, several passed keys can be used up in one
				// update. Interpolation uses t = elapsed / gap clamped to 0..1, so with keys at
				// frames 0 and 30 and 15 frames elapsed, t is 0.5. z is negated after either path
				// to convert handedness.
				for(int i=m_nowTargetKey; i < m_targetKeyNum - 1; i++)
				{
					// i+1フレームの値を調べる
					if(m_targetKey[i+1].sHead.m_Frame <= m_frame) {
						// 次のフレーム
						m_targetPos = m_targetKey[i+1].m_sPos;
						m_nowTargetKey++;
						m_tmpTargetFrame = 0.0f;

						// 座標変換（左、右）
						m_targetPos = new Vector3(m_targetPos.x, m_targetPos.y, -m_targetPos.z);
					}
					else
					{
						// 前後のフレームの差
						float flTmp = (float)(m_targetKey[m_nowTargetKey+1].sHead.m_Frame - m_targetKey[m_nowTargetKey].sHead.m_Frame);

						// 座標補完値
						m_targetPos = Vector3.Lerp(m_targetKey[m_nowTargetKey].m_sPos, m_targetKey[m_nowTargetKey+1].m_sPos, Mathf.Clamp01(m_tmpTargetFrame / flTmp));

						// 座標変換（左、右）
						m_targetPos = new Vector3(m_targetPos.x, m_targetPos.y, -m_targetPos.z);

						// Keeps World on the base target, so Target's local position moves along
						// with it.
						if(m_basePositionTarget && m_world)
						{
							m_world.transform.position = m_basePositionTarget.transform.position;
						}
					}
				}
			}

			// カメラの動き
			if(m_nowKey < m_cameraKeyNum - 1) {
				// The camera steps through keys the same way as the target. Reaching a key snaps
				// the camera to it and sets the field of view to the key's m_Fov times 60, so 1.0
				// gives 60 degrees. Between keys, position and field of view are both lerped with
				// the same t.
				for(int i=m_nowKey; i < m_cameraKeyNum - 1; i++)
				{
					// i+1フレームの値を調べる
					if(m_ObjKey[i+1].sHead.m_Frame <= m_frame) {
						// 次のフレーム
						m_camera.transform.position = m_ObjKey[i+1].m_sPos;

						// カメラ座標変換（左、右）
						Vector3 camPos = new Vector3(m_camera.transform.position.x, m_camera.transform.position.y, -m_camera.transform.position.z);

						// カメラ位置を変換
						m_position.transform.localPosition = camPos;

						// The camera ends up at World/Position's world position, so both World's
						// rotation from the world key and its placement on the base target apply
						// to it.
						if(m_basePositionTarget)
						{
							camPos += m_basePositionTarget.transform.position;
							if(m_world)
							{
								m_world.transform.position = m_basePositionTarget.transform.position;
							}
						}
						// カメラ位置更新
						m_camera.transform.position = m_position.transform.position;

						// Fovを取得
						m_camera.fieldOfView = m_ObjKey[i+1].m_Fov * 60.0f;

						// キー番号変更
						m_nowKey++;
						// Resetting the elapsed count makes interpolation toward the following key
						// start from t = 0.
						m_tmpFrame = 0.0f;
					}
					else
					{
						// 前後のフレームの差
						float flTmp = (float)(m_ObjKey[m_nowKey+1].sHead.m_Frame - m_ObjKey[m_nowKey].sHead.m_Frame);

						// カメラの座標
						m_camera.transform.position = Vector3.Lerp(m_ObjKey[m_nowKey].m_sPos, m_ObjKey[m_nowKey+1].m_sPos, Mathf.Clamp01(m_tmpFrame / flTmp));

						// カメラ座標変換（左、右）
						Vector3 camPos = new Vector3(m_camera.transform.position.x, m_camera.transform.position.y, -m_camera.transform.position.z);

						// カメラ位置を変換
						m_position.transform.localPosition = camPos;

						if(m_basePositionTarget)
						{
							camPos += m_basePositionTarget.transform.position;
							if(m_world)
							{
								m_world.transform.position = m_basePositionTarget.transform.position;
							}
						}
						// カメラ位置更新
						m_camera.transform.position = m_position.transform.position;

						// Fovを取得
						m_camera.fieldOfView = Mathf.Lerp(m_ObjKey[m_nowKey].m_Fov * 60.0f, m_ObjKey[m_nowKey+1].m_Fov * 60.0f, Mathf.Clamp01(m_tmpFrame / flTmp));
					}
				}
			}

			// ターゲットを設定
			Vector3 targetPos = new Vector3(m_targetPos.x, m_targetPos.y, m_targetPos.z);

			// 変換したターゲットをターゲット位置へ移動
			m_target.transform.localPosition = targetPos;

			// カメラをターゲットに向けさせる
			this.m_camera.transform.LookAt(m_target.transform.position);

			// モーションデータが終了したら停止
			if(m_header.m_FrameLen <= m_frame)
			{
				// Once m_frame reaches the header's frame length, playback stops and the counters
				// reset. The camera keeps its last pose and the direction set by the LookAt at
				// World/Target just above.
				m_play = false;
				Reset();
			}
		}
	}

	/// <summary>ロードを行う</summary>
	public bool Load(string fileName) {

		// 子要素を検索
		m_target = (this.transform.FindChild("World/Target")).gameObject;
		m_world = (this.transform.FindChild("World")).gameObject;
		m_position = (this.transform.FindChild("World/Position")).gameObject;
		
		// TextAsset
		string filePath = string.Empty;
		filePath = "Moani/" + fileName;
		// Returns false only when the asset is missing; truncated or malformed bytes show up as
		// exceptions from the copies below.
		TextAsset asset = Resources.Load(filePath) as TextAsset;
		if (asset == null)
		{
			return false;
		}
	
		byte[] data = asset.bytes;
	
		// 指定したメモリのビット数を算出
		int size = System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFHEADER));
		// The header is read by copying the first SizeOf(MAFHEADER) bytes into unmanaged memory
		// and marshalling them into the struct. The finally block frees that buffer even if the
		// copy throws.
		System.IntPtr memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (size);
		try
		{
			// ポインタにコピー
			System.Runtime.InteropServices.Marshal.Copy(data, 0, memPoint, size);
		
			// 構造体へポインタをコピーしてヘッダを取得
			m_header = (MAFHEADER)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFHEADER));
		}
		finally
		{
			if(System.IntPtr.Zero != memPoint) {
				System.Runtime.InteropServices.Marshal.FreeHGlobal (memPoint);
			}
		}
	
		// オフセットテーブルのサイズを計算
		size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)) * m_header.m_ObjLen;
		// The offset table starts right after the header: one uint for the return table, then one
		// uint per object, so 3 objects take 4 + 4*3 = 16 bytes.
		m_offsetTable = new MAFOFFSET ();
		
		// オフセットテーブルのオブジェクト数を取得
		m_offsetTable.m_Object = new uint[m_header.m_ObjLen];
		
		// オフセットテーブルの取得
		memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (size);
		System.Runtime.InteropServices.Marshal.Copy (data, System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFHEADER)), memPoint, size);
		
		// 終了
		m_offsetTable.m_Return = (uint)System.Runtime.InteropServices.Marshal.ReadInt32 (memPoint, 0);
		
		// オフセットテーブルの情報を保存する
		for(int i=0; i < m_header.m_ObjLen; ++i)
		{
			// 各オブジェクトのオフセットアドレス
			m_offsetTable.m_Object[i] = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(memPoint, System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(uint)) * i);
		}

		// ワールドキー初期化
		m_worldKey = new MAFOBJKEY_O ();

		// Scans objects in file order. A root object that is not a target camera, with Param 0,
		// BaseNo 0 and exactly one key, supplies the world key. The first target camera loads its
		// keys and ends the scan, so a world object placed after it is never read, and if several
		// roots match, the last one before the camera wins.
		MAFOBJHEAD objHead;
		// オブジェクトをループ
		for(int i = 0; i < m_header.m_ObjLen; ++i)
		{
			// オブジェクトを読込
			size = System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFOBJHEAD));
			memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (size);
			// Each object's header is read at its own offset from the table, not in sequence.
			System.Runtime.InteropServices.Marshal.Copy (data, (int)m_offsetTable.m_Object[i], memPoint, size);
			objHead = (MAFOBJHEAD)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFOBJHEAD));
			
			// ワールド情報の抽出
			if(objHead.m_ParentNo == -1 && objHead.m_Kind != (byte)eMAFOBJ.eMAFOBJKIND_TCAM &&
				objHead.m_Param == 0 && objHead.m_BaseNo == 0 && objHead.m_KeyLen == 1)
			{
				int worldKeySize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MAFOBJKEY_O));
				memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (worldKeySize);
				// This reads the key of object i, which follows its head.
				System.Runtime.InteropServices.Marshal.Copy (data, (int)(m_offsetTable.m_Object[i] + System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFOBJHEAD))), memPoint, worldKeySize);
				m_worldKey = (MAFOBJKEY_O)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFOBJKEY_O));
				System.Runtime.InteropServices.Marshal.FreeHGlobal (memPoint);
			}
			else if(objHead.m_Kind == (byte)eMAFOBJ.eMAFOBJKIND_TCAM)
			{
				// カメラの抽出
				m_cameraObjNo = i;							// カメラ管理番号
				// The target camera's m_Param holds the object index of its target.
				m_targetObjNo = (int)objHead.m_Param;		// ターゲット管理番号
				m_cameraKeyNum = objHead.m_KeyLen;		// カメラのキー数

				// カメラデータを詰める
				// キー
				int cameraKeySize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MAFOBJKEY_TC));
				m_ObjKey = new MAFOBJKEY_TC[m_cameraKeyNum];

				// キーデータを集める
				// オブジェクトをループ
				for(int key = 0; key < m_cameraKeyNum; ++key)
				{
					// オブジェクトを読込
					memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (cameraKeySize);
					// Camera key k is read from the camera object's offset plus the header size
					// plus k key sizes.
					System.Runtime.InteropServices.Marshal.Copy (data, (int)(m_offsetTable.m_Object[m_cameraObjNo] + System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFOBJHEAD)) + cameraKeySize * key), memPoint, cameraKeySize);
					// Positions keep z as stored in the file; Update negates z when it uses them.
					m_ObjKey[key] = (MAFOBJKEY_TC)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFOBJKEY_TC));

					// 位置の変換(左系に変換)
					m_ObjKey[key].m_sPos = new Vector3(m_ObjKey[key].m_sPos.x, m_ObjKey[key].m_sPos.y, m_ObjKey[key].m_sPos.z);
					System.Runtime.InteropServices.Marshal.FreeHGlobal (memPoint);
				}

				// 抽出終了
				break;
			}
		}

		// ターゲットの読み込み
		// オブジェクトを読込
		memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (size);
		// size still holds SizeOf(MAFOBJHEAD) from the scan loop, so the target header is read at
		// m_targetObjNo's offset. This relies on that loop having run at least once.
		System.Runtime.InteropServices.Marshal.Copy (data, (int)m_offsetTable.m_Object[m_targetObjNo], memPoint, size);
		objHead = (MAFOBJHEAD)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFOBJHEAD));
		
		// ターゲットのデータを集める（コピー初期化はa = new A[n]構文で行う事をオススメ。a[0]≠0になる）
		size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MAFOBJKEY_O));
		// The target's key count comes from its own header, independent of the camera's. Play
		// reads element 0, so the target needs at least one key.
		m_targetKey = new MAFOBJKEY_O[objHead.m_KeyLen];
		m_targetKeyNum = objHead.m_KeyLen;
		
		// キーデータを集める
		// オブジェクトをループ
		for(int i = 0; i < objHead.m_KeyLen; ++i)
		{
			// オブジェクトを読込
			memPoint = System.Runtime.InteropServices.Marshal.AllocHGlobal (size);
			System.Runtime.InteropServices.Marshal.Copy (data, (int)(m_offsetTable.m_Object[m_targetObjNo] + System.Runtime.InteropServices.Marshal.SizeOf (typeof(MAFOBJHEAD)) + size * i), memPoint, size);
			m_targetKey[i] = (MAFOBJKEY_O)System.Runtime.InteropServices.Marshal.PtrToStructure (memPoint, typeof(MAFOBJKEY_O));

			// 位置の変換(左系に変換)
			m_targetKey[i].m_sPos = new Vector3(m_targetKey[i].m_sPos.x, m_targetKey[i].m_sPos.y, m_targetKey[i].m_sPos.z);
			System.Runtime.InteropServices.Marshal.FreeHGlobal (memPoint);
		}
		
		// 世界の向きを変更
		if(m_world) {
			// -57.29578 converts radians to degrees with the sign flipped for handedness, so a
			// world key y rotation of 1.5708 turns World to -90 degrees about y.
			m_world.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, -57.29578f * m_worldKey.m_sRot.y, 0.0f));
		}
	
		return true;
	}

	/// <summary>利用するカメラを設定</summary>
	public void SetCamera(Camera camera)
	{
		// Must be set before playing, because Update writes this camera's position and field of
		// view every frame.
		m_camera = camera;
	}

	/// <summary>利用するターゲットオブジェクトを設定</summary>
	public void SetTargetObject(GameObject obj)
	{
		// Load reassigns m_target from World/Target, so this only takes effect when called after
		// Load.
		m_target = obj;
	}

	/// <summary>現在のフレーム数を取得</summary>
	public float GetNowFrame()
	{
		return m_frame;
	}

	/// <summary>状態取得：再生中</summary>
	public bool IsPlay()
	{
		return m_play;
	}

	/// <summary>ベース位置のターゲットを設定</summary>
	public void SetBasePostionTarget(GameObject basePosTarget)
	{
		// When set, Update moves World to this object's position each frame, carrying the camera
		// and target with it.
		m_basePositionTarget = basePosTarget;
	}

	/// <summary>アニメ再生</summary>
	public void Play()
	{
		// Restarts from frame 0 and seeds m_targetPos from key 0 with z negated, so the first
		// update looks at the first target key. This needs a successful Load first.
		Reset();
		m_play = true;
		
		// ターゲットを設定
		m_targetPos = m_targetKey[0].m_sPos;
		
		// 座標変換（左、右）
		m_targetPos = new Vector3(m_targetPos.x, m_targetPos.y, -m_targetPos.z);
	}

	/// <summary>アニメーションの停止</summary>
	public void Stop()
	{
		// Halts playback without restoring the camera; Reset also clears m_play.
		m_play = false;
		this.Reset();
	}
}
