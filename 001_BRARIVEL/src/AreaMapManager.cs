/*
 * Runs the area map scene as a single instance. When a mission is started, InitAreaMap loads the
 * area's binary layout and background from asset bundles, builds one hidden icon per stage, shows
 * stages that are already opened, and queues uncleared ones in m_openStageList. Update then drives
 * m_step: eSTART queues the reveal, or plays the arrival or departure animation for an area move.
 * eOPEN_START launches OpenStage, which scrolls to the head of the queue and reveals it. After
 * each reveal, OpenStage calls DidTapScreen, and EnterStage lets only the first such call change
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AreaMapManager : MonoBehaviour
{
	public enum EStep
	{
		eSTART,
		eOPEN_START,
		eOPEN_NOW,
		eNONE,
	}

	//マップのアスペクト比を2の幅を基準に調整
	private const int MapPotint = 2;

	public GameObject m_mapIconRoot;
	public GameObject m_iconPrefab;
	public EBGMKind m_bgm;
	public GameObject m_arrow;
	public GameObject[] m_scrollArrow = new GameObject[4];
	public RosenList[] m_rosen = new RosenList[2];
	public RosenButton[] m_btnRosen = new RosenButton[2];

	public UIScrollView m_scrollView;
	public float m_WaitTime= 60.0f;

	public InputManager m_inputManager;

	public UITexture	m_texMapImage;
	public Animation m_stageOpen;
	public float m_stageOpenDuration = 0.5f;

	public BoxCollider m_tapBlocker;

	public QuestInfoDialog m_mission;

	private static AreaMapManager m_instance = null;
	public static AreaMapManager Instance { get { return m_instance; } }

	public float m_waitTimeEnterStage;//表示終わるまでの待ち時間

	public UIButton m_btnTapScreen;

    private EStep m_step = EStep.eNONE;

    //エリアの移動のアニメーション関連
    //移動のアニメーション準備中プレハブ
    public GameObject m_prfAreaMoveAnim;
    public GameObject m_uiRoot;

    public GameObject m_uiAreaMoveAnim;

    public GameObject m_prfWarpGate;

    /// <summary>
    /// Icon objects keyed by stage id from the area data; a duplicate id would make Dictionary.Add
    /// throw.
    /// </summary>
    private Dictionary<int, GameObject> m_mapIconList = new Dictionary<int, GameObject>();
    private List<int> m_openStageList = new List<int>();
    private areamap.AreaMapData m_areaMapData = new areamap.AreaMapData();

    private float m_inStageWaitSecond = 1.2f;

    /// <summary>
    /// Set when InitAreaMap adds any stage to the opened list and never reset in this class. It
    /// therefore applies to every queued stage, not just the new ones.
    /// </summary>
    private bool m_isNewStage = false;

    bool m_bSkipAnim = false;

    /// <summary>
    /// The stage entered by DidTapScreen: the last uncleared stage met while walking
    /// m_listStageInfo.
    /// </summary>
    int m_iStageNum = 0;

    private bool m_isEnterStage = false;

    void Awake()
    {
        // A second manager destroys its own object and keeps the first one as Instance.
        if (m_instance != null)
        {
			Destroy(gameObject);
            return;
        }
        m_instance = this;
    }

    void Start()
    {
		Sound_Manager.BGM.Play(m_bgm,0.5f,true);
        // Without a started mission InitAreaMap never runs, so m_step stays eNONE and no icons are
        // built.
        if (GameStateManager.Mission.State == MissionInfo.EState.eStarted)
        {
            StartCoroutine(InitAreaMap());
        }

        TutorialController.UpdatePoint("AREA_MAP_TOP");
    }

	/// <summary>
	/// 路線情報表示初期化
	/// </summary>
	private void InitRosen()
	{
		//ステーション情報生成
		for(int i=0;i<2;i++)
		{
			// Counts the stations in this route that are unlocked and are not the current area. A
			// count of zero hides both the route list and its button.
			int uiNum = 0;
			m_rosen[i].CreateStationObj(TapRosen, null);

			foreach(RosenStationIcon icon in m_rosen[i].IconList)
			{
				bool unLock = GameStateManager.Mission.IsUnlockArea(icon.StationId);
				unLock = unLock && (icon.StationId != GameStateManager.Mission.AreaID);
				icon.SetNewActive(unLock);

				if(unLock == true)uiNum++;
			}

			m_rosen[i].gameObject.SetActive(uiNum > 0);
			m_btnRosen[i].gameObject.SetActive(uiNum > 0);

			if(uiNum > 0)
			{
				m_btnRosen[i].SetData(true,uiNum);
			}
		}
	}

		//路線アイコン選択
		private void TapRosen(RosenStationIcon rosenIcon)
	{
		if(rosenIcon == null)
		{
			return;
		}

		// Only the icon at the center of its route list reacts; a tap on any other station is
		// ignored.
		if(rosenIcon != m_rosen[(int)rosenIcon.RosenType].GetCenter())
		{
			return;
		}

		if(GameStateManager.Mission.IsUnlockArea(rosenIcon.StationId) == false)
		{
			PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init("行き先が解放されていません。",null,true);
			return;
		}
		if(GameStateManager.Mission.AreaID == rosenIcon.StationId)
		{
			PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init("現在地です。",null,true);
			return;
		}

		// The eSTART branch later compares this NextAreaID with AreaID to decide whether to play
		// the departure animation.
		GameStateManager.Mission.NextAreaID = rosenIcon.StationId;
		Scenes.Change("areamap_move");
	}

    void Update()
    {
        switch (m_step)
        {
			case EStep.eSTART:
				{
					SetTapBlocker(true);

					// With stages queued, the reveal starts next frame. When arriving from an area
					// move, m_step is parked in eNONE until the arrival animation's callback sets
					// eOPEN_START.
					if (m_openStageList.Count > 0)
					{
						m_step = EStep.eOPEN_START;

						//エリア移動から来た場合は到着アニメを再生する
						if(GameStateManager.Mission.IsAreaMove == true)
						{
							PlayAreaMoveAnim(true);
							m_step = EStep.eNONE;
						}
					}
					else
					{
						// A nonzero NextAreaID that differs from AreaID means a departure is pending, so
						// the departure animation plays.
						if(GameStateManager.Mission.NextAreaID != 0 && GameStateManager.Mission.AreaID != GameStateManager.Mission.NextAreaID)
						{
							//エリア移動アニメ再生
							PlayAreaMoveAnim(false);
						}
						m_step = EStep.eNONE;
					}
				}
				break;

			case EStep.eOPEN_START:
				{
					SetTapBlocker(true);
					
					// m_step moves to eOPEN_NOW before the coroutine starts, so the next Update
					// does not launch a second OpenStage.
					m_step = EStep.eOPEN_NOW;
					
					StartCoroutine(OpenStage());
				}
				break;

			case EStep.eOPEN_NOW:
				SetTapBlocker(true);
				break;

			case EStep.eNONE:
			default:
	            break;
        }
    }

	/// <summary>
	/// エリア移動アニメを再生する
	/// </summary>
    private void PlayAreaMoveAnim(bool inAnim)
    {
        //移動アニメ生成
        GameObject goAnim =  UnityEngine.GameObject.Instantiate(m_prfAreaMoveAnim) as GameObject;
        goAnim.transform.parent = m_uiRoot.transform;
		goAnim.transform.localPosition = Vector3.zero;
		goAnim.transform.localScale = Vector3.one;

        //初期化
        goAnim.GetComponent<AreaMapMoveMovie>().Init(inAnim, () =>
            {
            //終了時の処理
                if(inAnim == false)
                {
				    // On departure, the pending area becomes the current one and NextAreaID is
				    // cleared so the departure check fails next time. IsAreaMove marks the
				    // arrival, and the area map scene is reloaded.
				    GameStateManager.Mission.AreaID = GameStateManager.Mission.NextAreaID;
					GameStateManager.Mission.NextAreaID = 0;

					//エリア移動演出フラグを立てるシーンから抜ける時にフラグを立てる
					GameStateManager.Mission.IsAreaMove = true;

                    Scenes.Change(ESceneID.eAREAMAP);
                }
                else
                {
                    // On arrival, the queued stages start revealing and IsAreaMove is cleared so a
                    // later load does not replay the arrival.
                    m_step = EStep.eOPEN_START;
					GameStateManager.Mission.IsAreaMove = false;
                }

            });

        UITweenReset reset = m_uiAreaMoveAnim.AddComponent<UITweenReset>();
        // The tweens under m_uiAreaMoveAnim are reset forward using group 2 for arrival and group
        // 1 for departure.
        reset.m_tweenGroup = inAnim ? 0x02 : 0x01 ;
        reset.m_inChildren = true;
        reset.ResetTweenForward();
    }

    private IEnumerator InitAreaMap()
    {
		TextAsset asset = null;
		{
			// The data path uses the area id padded to three digits; for example, AreaID 7 gives
			// AreaMap/Data/007.
			string locPath = "AreaMap/Data/" + GameStateManager.Mission.AreaID.ToString("D3");
			bool isWait = true;
			bool isErr = false;
			// The callback clears isWait whether or not it fails, and the loop below yields one
			// frame at a time until that happens.
			AssetBundleManager.GetAsset(locPath,(assetObj,isError)=>
			{
				isWait = false;
				if(isError)
				{
					isErr = true;
					return;
				}

				GameObject obj = assetObj as GameObject;
				asset = obj.GetComponent<TextAssetData>().TextData;
			},false);

			while(isWait)
			{
				yield return null;
			}

			// On a failed or empty load the coroutine ends here, leaving m_step at its initial
			// eNONE.
			if(isErr || (asset == null))
			{
	            yield return false;
	            yield break;
			}
		}

		{
			// Icons left over from an earlier build under icon_list are found by their clone name
			// and destroyed before new ones are made.
			Transform[] parentTs = m_mapIconRoot.transform.FindChild("icon_list").GetComponentsInChildren<Transform>();

			for(int i = 0; i < parentTs.Length; i++)
			{
				if(parentTs[i].gameObject.name == "Btn_stage(Clone)")
				{
					GameObject.Destroy(parentTs[i].gameObject);
				}
			}
		}

        byte[] buffer = asset.bytes;
        int offset = 0;
        int totalSize = m_areaMapData.ReadBinaryData(buffer, offset);

        m_mapIconList.Clear();

        foreach (var data in m_areaMapData.IconList)
        {
            GameObject obj = (GameObject)Instantiate(m_iconPrefab, Vector3.zero, Quaternion.identity);
            obj.transform.parent = m_mapIconRoot.transform.FindChild("icon_list").transform;
            obj.transform.localScale = Vector3.one;
            AreaMapIcon icon = obj.GetComponent<AreaMapIcon>();
                int tapStageID = data.id;
                string name = data.name;
                Vector3 pos = data.position;
                // Each icon uses the stage id as both scene and icon id, shows no id text and
                // starts uncleared. Its collider is then disabled, and it stays hidden until a
                // later step activates it.
                icon.SetData(tapStageID, tapStageID, string.Empty, name, pos, true );

            obj.transform.localPosition = icon.Position;
            obj.GetComponent<BoxCollider>().enabled = false;

            m_mapIconList.Add(data.id, obj);
            obj.SetActive(false);
        }

        {
			string locPath = "AreaMap/Textures/" + m_areaMapData.Header.bgName;
			bool bWait = true;
			AssetBundleManager.GetAsset(locPath,(assetObj,isError)=>
			{
				bWait = false;
				if(isError)
				{
					return;
				}

				// The callback can arrive after this manager is destroyed. Unity's overloaded ==
				// makes a destroyed component compare equal to null, so the texture is not
				// assigned in that case.
				if(this == null)
				{
					return;
				}

				GameObject obj = assetObj as GameObject;
				UITexture tex = obj.GetComponent<UITexture>();
				if(tex == null)
				{
					return;
				}
				if(tex.mainTexture == null)
				{
					return;
				}

				// Any failure only leaves the map texture unchanged; the coroutine carries on once
				// bWait is cleared.
				m_texMapImage.mainTexture = tex.mainTexture;
			},false);

			while(bWait)
			{
				yield return null;
			}
		}

        foreach (var openStage in GameStateManager.Stage.OpenList)
        {
            if (m_mapIconList.ContainsKey(openStage))
            {
                AreaMapIcon icon = m_mapIconList[openStage].GetComponent<AreaMapIcon>();
                icon.SetClearedStage(true);
            }
        }

        foreach (var mission in GameStateManager.Mission.m_listStageInfo)
        {
            if (m_mapIconList.ContainsKey(mission.Key))
            {
                // A mission stage not yet in the opened list is added now, marked new and kept
                // hidden so OpenStage can reveal it. An already opened stage is shown at once.
                if (!(GameStateManager.Stage.OpenList.Contains(mission.Key)))
                {
                    GameStateManager.Stage.Add(mission.Key);
                    m_isNewStage = true;
                    m_mapIconList[mission.Key].gameObject.SetActive(false);
                }
                else
                {
                    m_mapIconList[mission.Key].gameObject.SetActive(true);   
                }

                AreaMapIcon icon = m_mapIconList[mission.Key].GetComponent<AreaMapIcon>();
                
                icon.SetClearedStage(mission.Value.isClear);
                // Every uncleared stage is queued for reveal, and the last one in iteration order
                // becomes m_iStageNum.
                if (mission.Value.isClear == false)
                {
                    m_openStageList.Add(mission.Key);
                    m_iStageNum = mission.Key;
                }
            }
        }

		InitRosen();

        int preStage = GameStateManager.Mission.SelectStage;

        // The view jumps straight to the last selected stage, and the clip offset is set to the
        // negated view position so the clipping follows it. For example, a view at (-300, 120)
        // gets clip offset (300, -120).
        if (m_mapIconList.ContainsKey(preStage) && GameStateManager.Stage.Contains(preStage))
        {
            Vector3 targetPos = GetTargetPos(m_mapIconList[preStage].transform);
            m_scrollView.gameObject.transform.localPosition = targetPos;
            m_scrollView.panel.clipOffset = new Vector2(-m_scrollView.transform.localPosition.x, -m_scrollView.transform.localPosition.y);
        }

        EventDelegate.Add(m_btnTapScreen.onClick, new EventDelegate.Callback(DidTapScreen));

        FadeManager fade = MonoSingleton<FadeManager>.instance;
        fade.FadeIn(EFadeType.eFADE_NONE);

        // Setting eSTART last means Update starts the reveal only after the icons, texture and
        // routes are ready.
        m_step = EStep.eSTART;
    }

    private void SetTapBlocker(bool enable)
    {
        // The blocker object is toggled only when its active state differs from the requested one.
        if(enable != m_tapBlocker.gameObject.activeSelf)
        {
            m_tapBlocker.gameObject.SetActive(enable);
        }
    }

    private IEnumerator OpenStage()
    {
        // Waits for the fade to finish and then half a second before the reveal starts.
        while (MonoSingleton<FadeManager>.instance.IsFade())
        {
            yield return true;
        }

        yield return new WaitForSeconds(0.5f);

        int stage = m_openStageList[0];

        yield return StartCoroutine(SetScrollViewTween(m_mapIconList[stage].transform));

        m_mapIconList[stage].SetActive(true);


        if (m_isNewStage)
        {
            AreaMapIcon icon = m_mapIconList[stage].GetComponentInChildren<AreaMapIcon>();
            icon.PlayNewStage();

            // Waits frame by frame for the reveal animation. While m_bSkipAnim is set, each frame
            // jumps the animation to its end.
            while (icon.IsPlaying())
            {
                if (m_bSkipAnim)
                {
                    icon.SkipAnim();
                }

                yield return true;
            }
        }

        // Removing the stage before the next state is chosen decides whether Update opens another
        // stage or goes idle.
        m_openStageList.Remove(stage);

        if (m_openStageList.Count > 0)
        {
            m_step = EStep.eOPEN_START;
        }
        else
        {
            m_step = EStep.eNONE;
        }

        // After m_inStageWaitSecond (1.2 s by default), the stage is entered as if the screen were
        // tapped.
        yield return new WaitForSeconds(m_inStageWaitSecond);
        DidTapScreen();

        yield break;
    }

    public void SetDisable(GameObject obj)
    {
        obj.SetActive(false);
    }

    private IEnumerator SetScrollViewTween(Transform target)
    {
        Vector3 targetPos = GetTargetPos(target);

        TweenPosition tween = TweenPosition.Begin(m_scrollView.gameObject, m_stageOpenDuration, targetPos);
        tween.ignoreTimeScale = false;
        // The finished callback disables the tween, and that is what ends the loop below.
        tween.SetOnFinished(new EventDelegate.Callback(() =>
            {
                tween.enabled = false;
            }));
        tween.ResetToBeginning();
        tween.enabled = true;

        while (tween.enabled)
        {
            if (m_bSkipAnim)
            {
                // A zero duration makes the tween finish on its next update.
                tween.duration = 0;
            }
            // The clip offset is kept at the negated view position every frame so the panel's
            // clipping follows the moving view. It is set once more after the tween ends.
            m_scrollView.panel.clipOffset = new Vector2(-m_scrollView.transform.localPosition.x, -m_scrollView.transform.localPosition.y);
            yield return 1;
        }
        m_scrollView.panel.clipOffset = new Vector2(-m_scrollView.transform.localPosition.x, -m_scrollView.transform.localPosition.y);
        
        yield break;
    }

    private Vector3 GetTargetPos(Transform targetIcon)
    {
        // The icon's position is negated to give the view position that brings the icon to the
        // view's origin. For example, an icon at (300, -120) gives (-300, 120, 0) before the
        // bounds adjustment.
        Vector3 pos = new Vector3(-targetIcon.localPosition.x, -targetIcon.localPosition.y, 0);
        Vector3 constrainOffset = CalculateConstrainOffset(pos, m_scrollView.panel.GetViewSize(), m_scrollView.bounds.min, m_scrollView.bounds.max);
        pos -= constrainOffset;

        return pos;
    }

    public static Vector3 CalculateConstrainOffset(Vector2 pos, Vector2 viewSize, Vector2 boundMin, Vector2 boundMax)
    {
        // Builds the view rectangle centred on pos and passes it with the bounds to
        // NGUIMath.ConstrainRect. For example, pos (-300, 120) with view size (960, 640) gives a
        // view from (-780, -200) to (180, 440).
        float halfSizeX = viewSize.x * 0.5f;
        float halfSizeY = viewSize.y * 0.5f;

        Vector2 minRect = new Vector2(boundMin.x, boundMin.y);
        Vector2 maxRect = new Vector2(boundMax.x, boundMax.y);
        Vector2 minView = new Vector2(pos.x - halfSizeX, pos.y - halfSizeY);
        Vector2 maxView = new Vector2(pos.x + halfSizeX, pos.y + halfSizeY);

        return NGUIMath.ConstrainRect(minRect, maxRect, minView, maxView);
    }
	/// <summary>
	/// ステージ遷移
	/// </summary>
    public void EnterStage(int stage)
    {
        //タップ遷移の変更
        if ( m_isEnterStage )
        {
            // m_isEnterStage is never reset in this class, so only the first call stops the BGM,
            // records SelectStage and loads the stage scene.
            return;
        }
        m_isEnterStage = true;
		Sound_Manager.BGM.Stop(0.5f);
		Sound_Manager.SE.PlaySE(ESEKind.eTITLE,false,0.0f);
        // InitAreaMap later reads SelectStage to scroll back to this stage.
        GameStateManager.Mission.SelectStage = stage;
        Scenes.Change(ESceneID.eSTAGE);
    }

    private void DidTapScreen()
    {
        // Used both for screen taps and at the end of OpenStage, so both paths enter the same
        // m_iStageNum.
        EnterStage(m_iStageNum);
    }
}
