/*
 * Test scene for assembling a majin from per-part models. Start takes the first entry from
 * TestMajinInfoList, uses its type, fills every part slot with its id, and runs the network boot,
 * which enables the GUI when it reports back. The GUI window lists all entries and lets you
 * reselect the type and part ids. Setting m_dbgCreate in the inspector makes Update run
 * CreateMajin, which loads each allowed part, builds the bones, loads the body's motion and plays
 * m_motion. While m_dbgEdit is set, the offset fields are pushed to the parts controller every
 * frame.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// マジンの部位を修正するためのロジック
/// </summary>
public class TestMajinPart : TestNetworkBoot
{
	public GameDefine.EMajinType 	m_type;
	public MajinPartsCtrl 			m_partsCtrl;
	public EMajinMotionType 		m_motion;
	
	public bool						m_dbgCreate;

	public bool						m_dbgEdit;
	public int						m_dbgOffsetIndex;
	public Vector3					m_dbgOffset;

	public int[] 					m_PartMajinIDList = new int[(int)GameDefine.EMajinPart.cNum];

	protected TestResourceCtrl		m_resource;

	private bool 					m_enableUpdate = false;
	
	Rect 							m_rectAreaWnd = new Rect( 10, 20, 300, 200 );

	private bool					m_isCreate = false;
	private int  					m_selectMajin = 0;
	private int						m_iHeight = 300;
	private Vector2                 m_scrollPos;

	// Use this for initialization
	void Start () 
	{
		if( m_resource == null )
		{
			m_resource = (TestResourceCtrl)FindObjectOfType(typeof(TestResourceCtrl));
		}

		// TestMajinInfoList must have woken with a non-empty list, since the selected index (0 at
		// start) is read directly.
		SMajinInfo[] info = TestMajinInfoList.Instance.MajinInfo;

		m_type = info[m_selectMajin].m_type;

		for( int i = 0; i < m_PartMajinIDList.Length; ++i)
		{
			m_PartMajinIDList[i] = info[m_selectMajin].m_id;
		}

		StartCoroutine(
			GameStart( 
				()=>
				{
					m_enableUpdate = true;
				}
			)
		);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// m_isCreate blocks a second build while one is running, and the inspector flag is reset
		// so that one tick gives one build.
		if ( m_dbgCreate && m_isCreate == false )
		{
			StartCoroutine(CreateMajin());
			m_dbgCreate = false;
		}
		
		if( m_dbgEdit == true )
		{
			m_partsCtrl.SetOffsetParam(m_dbgOffsetIndex, m_dbgOffset);
		}
	}
	
	IEnumerator CreateMajin()
	{
		m_isCreate = true;
		
		m_partsCtrl.InitParts();
		
		//パーツ生成
		for (int i = 0; i < (int)GameDefine.EMajinPart.cNum; ++i)
		{
			int id = m_PartMajinIDList[i];
			// Parts that the table marks as unused for this type are skipped and get no model.
			if ( GameDefine.cEnableSetPartTbl[(int)m_type, i] == false )
			{
				continue;
			}
			
			bool bWait = true;
			bool bError = false;

			AssetBundleManager.GetAssetSync(
				"Majin/Model/" + ModelPartsResource.GetPartsFileName(id, (int)m_type, i),
				(UnityEngine.Object asset, bool isError)=>
				{
					bWait = false;
					// A failed load only ends the wait; the loop moves on to the next part without
					// a model.
					if( isError == true )
					{
						return;
					}

					// A destroyed component compares equal to null; that case is flagged, so the
					// coroutine yields false and stops.
					if( this == null )
					{
						bError = true;
						return;
					}
					GameObject go = (GameObject)Instantiate(asset as GameObject);
					go.transform.parent = this.gameObject.transform;

					if (go != null)
					{
						m_partsCtrl.SetPartModel(id, (GameDefine.EMajinPart)i, go, "HITOBJ");
					}
				},
				false
			);
			// Polls each frame until the callback has run, so parts load one at a time in part
			// order.
			while(bWait == true)
			{
				yield return null;
			}
			if (bError == true)
			{
				yield return false;
				yield break;
			}
		}

		m_partsCtrl.BuildBone(m_type);

        // パーツ番号は身体のパーツ番号とする
        int iPart   = 0;
        // The motion is chosen by the body slot's id; for example, id 12 gives majin_00012_
        // followed by the type name.
        int iBody  = m_PartMajinIDList[iPart];

        IEnumerator coroutine = m_partsCtrl.LoadMotion("Majin/Motion/majin_" + iBody.ToString("D5") + "_" + GameDefine.cTypeName[(int)m_type], true);
		yield return StartCoroutine(coroutine);
		// The motion coroutine's last yielded value is taken as its success flag; on false, no
		// animation plays.
		if (false == (bool)coroutine.Current)
		{
			yield break;
		}

		m_partsCtrl.PlayAnim(m_motion, 0f, false);
		m_isCreate = false;
	}

	void OnGUI()
	{
		if( m_enableUpdate == false )
		{
			return;
		}

		int wnd_no = 0;
		m_rectAreaWnd = GUI.Window( wnd_no++, m_rectAreaWnd, AreaListWindow, "胴体パーツ一覧" );
	}

	void AreaListWindow(int wndID)
	{
		// The content height comes from the previous frame's m_iHeight, so a change in list size
		// settles one frame later.
		m_scrollPos = GUI.BeginScrollView(new Rect(10, 20, 280, 170), m_scrollPos, new Rect(0, 0, 100, m_iHeight));

		SMajinInfo[] info = TestMajinInfoList.Instance.MajinInfo;

		for( int i = 0; i < info.Length; ++i )
		{
			string str = info[i].m_id.ToString() + "_" + info[i].m_name;
			if(  i == m_selectMajin )
			{
				GUIStyle style = new GUIStyle();
				style.alignment = TextAnchor.MiddleCenter;
				GUI.Label(new Rect(0, i * 25, 260, 20), str, style );
			}
			else
			{
				// Choosing an entry resets the type and puts that entry's id into every part slot;
				// the shown model is not rebuilt until the next create.
				if( GUI.Button(new Rect(0, i * 25, 260, 20), str ) )
				{
					m_selectMajin = i;
					m_type = info[i].m_type;

					for( int part = 0; part < m_PartMajinIDList.Length; ++part)
					{
						m_PartMajinIDList[part] = info[i].m_id;
					}
				}	
			}

			// Ends as the bottom of the last row; for example, 10 entries give 9*25+20 = 245.
			m_iHeight = i * 25 + 20;
		}

		GUI.EndScrollView();
		
		// Lets the window be dragged by any area that other controls do not use.
		GUI.DragWindow();
	}

	private IEnumerator GameStart()
	{
		m_isCreate = true;
		
		IEnumerator[] list = new IEnumerator[]
		{
			UserCreate(),
			GameLogin(),
			DownloadMasterData()
		};
		
		BRARIVEL.Net.NetworkManager.DisplayConnectingIcon = true;
		
		foreach ( IEnumerator coroutine in list )
		{
			// Input stays locked while each step runs.
			LockInputManager.SharedInstance.IsLock = true;
			yield return StartCoroutine(coroutine);
			LockInputManager.SharedInstance.IsLock = false;
			
			// Each step ends by yielding a bool, which Current still holds after the step
			// finishes; the first false stops the sequence and hides the connecting icon.
			if (false == (bool)coroutine.Current)
			{
				BRARIVEL.Net.NetworkManager.DisplayConnectingIcon = false;
				yield break;
			}
		}
		
		BRARIVEL.Net.NetworkManager.DisplayConnectingIcon = false;
		m_isCreate = false;
	}
	
	private IEnumerator UserCreate()
	{
		bool isError = false;
		
		// An existing account is checked with the server first, and a failed check ends with
		// false.
		if (BRARIVEL.Net.BRARIVELNetwork.UserAccount.Exists)
		{
			BRARIVEL.Net.ReqUserCheckAccount api = new BRARIVEL.Net.ReqUserCheckAccount();
			api.USER_ID     = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;
			api.GUID        = BRARIVEL.Net.BRARIVELNetwork.UserAccount.GUID;
			api.OnFinishEvent += (bool isErr)=>
			{
				isError = isErr;
			};
			
			BRARIVEL.Net.NetworkManager.ConnectBy(api);
			
			// Waits until the network manager has no request in progress.
			while (BRARIVEL.Net.NetworkManager.IsExec)
			{
				yield return null;
			}
			
			if (isError)
			{
				yield return (!isError);
				yield break;
			}
		}
		
		// Tested again after the check, so a new account is created whenever none exists at this
		// point.
		if (false == BRARIVEL.Net.BRARIVELNetwork.UserAccount.Exists)
		{
			BRARIVEL.Net.ReqUserCreate api = new BRARIVEL.Net.ReqUserCreate();
			api.GUID        = BRARIVEL.Net.BRARIVELNetwork.UserAccount.GUID;
			api.PLATFORM    = BRARIVEL.Net.NetSysDefine.PlatformID;
			api.OnFinishEvent += (bool isErr)=>
			{
				isError = isErr;
			};
			
			BRARIVEL.Net.NetworkManager.ConnectBy(api);
			
			while (BRARIVEL.Net.NetworkManager.IsExec)
			{
				yield return null;
			}
			
			if (isError)
			{
				yield return (!isError);
				yield break;
			}
		}
		
		yield return (!isError);
	}
	
	private IEnumerator GameLogin()
	{
		bool isError = false;
		
		// Logs in with the stored GUID plus the platform and device type.
		BRARIVEL.Net.ReqUserLogin api = new BRARIVEL.Net.ReqUserLogin();
		api.GUID        = BRARIVEL.Net.BRARIVELNetwork.UserAccount.GUID;
		api.PLATFORM    = BRARIVEL.Net.NetSysDefine.PlatformID;
		api.DEVICE_TYPE = BRARIVEL.Net.NetSysDefine.DeviceType;
		api.OnFinishEvent += (bool isErr)=>
		{
			isError = isErr;
		};
		
		BRARIVEL.Net.NetworkManager.ConnectBy(api);
		
		while (BRARIVEL.Net.NetworkManager.IsExec)
		{
			yield return null;
		}
		
		if (isError)
		{
			yield return (!isError);
			yield break;
		}
		
		yield return (!isError);
	}
	
	private IEnumerator DownloadMasterData()
	{
		bool isError = false;
		
		BRARIVEL.Net.Master.MasterData.ID[] list = new BRARIVEL.Net.Master.MasterData.ID[]
		{
			BRARIVEL.Net.Master.MasterData.ID.DEMON
		};
		
		foreach ( BRARIVEL.Net.Master.MasterData.ID id in list )
		{
			bool bWait = true;
			
			// The callback records the result, ends the wait and also releases the input lock.
			BRARIVEL.Net.Master.MasterDataManager.SharedInstance.LoadToCacheFromFile(id,
			                                                                    (bool isErr)=>
			                                                                    {
				isError = isErr;
				bWait = false;
				LockInputManager.SharedInstance.IsLock = false;
			}
			                                                                   );
			while (bWait == true)
			{
				yield return null;
			}
			
			// The load may still be running on a background thread after the callback, so this
			// also waits for that thread to end.
			while (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.thread != null 
			       && BRARIVEL.Net.Master.MasterDataManager.SharedInstance.thread.IsAlive)
			{
				yield return null;
			}
			
			if (isError == true)
			{
				// Stops at the first failed ID, so the result yielded below is false.
				break;
			}
		}
		
		yield return (!isError);
	}
}
