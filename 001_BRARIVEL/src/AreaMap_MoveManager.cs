/*
 * Animates travel on the area map from the current area to the next one. Awake finds the shortest
 * station route with a breadth-first search over the static link table. Start maps the route to
 * icon transforms and aligns the scroll view on the first icon. After a one-second wait, Update
 * runs one leg at a time: each leg spawns an arrow at the current station, stretches it toward the
 * next, and scrolls the panel by the same offset. The arrow tween's finish callback sets m_bMoveOK
 * so Update starts the next leg. After the last leg it stores NextAreaID as AreaID, clears
 * NextAreaID and changes to the area map scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 駅移動マネージャー。
/// </summary>
public class AreaMap_MoveManager : MonoBehaviour
{
	/// <summary>
	/// 移動1駅当たりの時間。秒で指定.
	/// </summary>
	public static readonly float sc_fMoveTime = 10.0f;

	/// <summary>
	/// 移動前のWait時間.
	/// </summary>
	public static readonly float sc_fWaitTime = 1.0f;

	/// <summary>
	/// 各駅間の行き来できる駅のリンク情報。
	/// </summary>
	public static readonly int[][] sc_iLinkList = {
		new int[0],
		new[]{ 3, 4, 6, 7 }, 
		new[]{ 3 }, 
		new[]{ 1, 2, 5 }, 
		new[]{ 1 }, 
		new[]{ 3 }, 
		new[]{ 1 }, 
		new[]{ 1 },
	};

	/// <summary>
	/// 矢印用のプレファブ.
	/// </summary>
	public GameObject m_goArrow;

	/// <summary>
	/// 移動ルートの位置情報 起点
	/// </summary>
	public int	m_iDebugStart;

	/// <summary>
	/// 移動ルートの位置情報 終点
	/// </summary>
	public int	m_iDebugGoal;

	/// <summary>
	/// 移動ルートの位置情報 ルート
	/// </summary>
	int[] m_iRoutePoint;

	/// <summary>
	/// 駅ボタンの遷移先
	/// </summary>
	[SerializeField] Transform[] m_trIcon;

	/// <summary>
	/// 矢印用の親.
	/// </summary>
	[SerializeField] Transform m_trArrowRoot;

	/// <summary>
	/// ScrollView.
	/// </summary>
	[SerializeField] Transform m_trScrollView;

	/// <summary>
	/// 移動先 Icon. 
	/// </summary>
	Transform[] m_trToMove;

	/// <summary>
	/// 移動中フラグ.
	/// </summary>
	bool m_bMoveOK;

	/// <summary>
	/// 開始位置カウンター.
	/// </summary>
	int m_iStartPos_now;

	/// <summary>
	/// Tween制御のコンポーネント.
	/// </summary>
	TweenPosition m_tpScrollView;

	/// <summary>
	/// UIPanel.
	/// </summary>
	UIPanel m_uipSV;

	/// <summary>
	/// m_v3SVLocalPos_Log
	/// </summary>
	Vector3 m_v3SVLocalPos_Log;

	/// <summary>
	/// 開始待ち時間.
	/// </summary>
	float m_fPassedTime = 0;

	/// <summary>
	/// 移動にかかる時間（各駅間）
	/// </summary>
	float m_fMoveTimePer { get{ return( sc_fMoveTime / ( m_trToMove.Length - 1 ) ); } }
		
	/// <summary>
	/// シーン遷移済みか.
	/// </summary>
	bool m_bSceneChanged;
	
	/// <summary>
	/// The route is computed here so that Start can use it. A null result means the two stations
	/// are not connected, and Start then returns early.
	/// </summary>
	public void Awake()
	{
		// SeachRoute treats IDs of zero or less as station 1.
		m_iRoutePoint = SeachRoute( GameStateManager.Mission.AreaID, GameStateManager.Mission.NextAreaID );
	}

	// Use this for initialization
	void Start()
	{
		// 移動ルートが取れていなければやめる.
		if( m_iRoutePoint == null )
		{
			return;
		}
		
		List<Transform> trList = new List<Transform>();
		for( int i = 0; i < m_iRoutePoint.Length; i++ )
		{
			int iIconIndex = m_iRoutePoint[i];

			// Route stations with no icon index in range, or with an unset icon, are dropped.
			// m_trToMove can therefore be shorter than the route, and every leg runs between
			// consecutive kept icons.
			if( m_trIcon.Length <= iIconIndex || m_trIcon[iIconIndex] == null )
			{
				continue;
			}

			trList.Add( m_trIcon[iIconIndex] );
		}

		m_trToMove = trList.ToArray();
		
		// InitScrollView reads m_trToMove[0], so at least one icon must survive the filtering
		// above.
		InitScrollView();

		// 動かす.
		m_bMoveOK = true;

		// Guards the scene change in Update so it is requested only once.
		m_bSceneChanged = false;

		// シーン遷移後、フェードインをHomeが担当出来ていないため.
		MonoSingleton<FadeManager>.instance.FadeIn();
	}

	/// <summary>
	/// 起動準備.
	/// </summary>
	void InitScrollView()
	{
		Vector3 vDistance;
		
		// ScrollViewの座標と、初期位置の座標のずれを補正する.
		Vector3 vBefore = m_trScrollView.localPosition;
		// Adding (scroll view minus first icon) moves the content so that the first route icon
		// lands on the scroll view's original world position. Example: scroll view at x 0, icon at
		// x 5 gives new x -5, and the icon ends up at x 0.
		m_trScrollView.position += ( m_trScrollView.position - m_trToMove[0].position );
		Vector3 vAfter = m_trScrollView.localPosition;
		// The shift is measured in local space because clipOffset is a local value.
		vDistance = vAfter - vBefore;
		m_uipSV = m_trScrollView.GetComponent<UIPanel>();
		// Subtracting the shift from clipOffset keeps the clipped area still on screen while the
		// content moves, the same correction MoveUIPanelOffset applies every frame.
		m_uipSV.clipOffset = new Vector2( ( m_uipSV.clipOffset.x - vDistance.x )
			, ( m_uipSV.clipOffset.y - vDistance.y ) );

		// Baseline for the per-frame delta in MoveUIPanelOffset.
		m_v3SVLocalPos_Log = m_trScrollView.localPosition;
		
		// Tween制御のコンポーネントを付与.
		m_tpScrollView = m_trScrollView.gameObject.AddComponent<TweenPosition>();
		// Added disabled so it does not run yet. Update uses its enabled flag to decide whether a
		// scroll is in progress and clipOffset needs correcting.
		m_tpScrollView.enabled = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// 起動準備が出来ていないならやめる.
		if( m_fPassedTime < sc_fWaitTime )
		{
			// For the first sc_fWaitTime seconds (1 second) nothing else runs.
			m_fPassedTime += Time.deltaTime;
			return;
		}

		if( m_bMoveOK )
		{
			// 未到着なら動かす.
			if( m_iStartPos_now < m_trToMove.Length - 1 )
			{
				// StartToMove reads m_iStartPos_now before the increment, so the leg runs from
				// icon now to icon now+1.
				StartToMove();

				// 次の開始位置.
				m_iStartPos_now++;
			}
			// 到着済みならシーン遷移する.
			else if( m_bSceneChanged == false )
			{
				m_bSceneChanged = true;

				// 値入れ替え.
				GameStateManager.Mission.AreaID = GameStateManager.Mission.NextAreaID;
				// Zero marks that no next area is pending.
				GameStateManager.Mission.NextAreaID = 0;

				// シーン遷移.
				Scenes.Change( ESceneID.eAREAMAP );
			}

			// Update starts no new leg until TweenerFinished sets this flag again at the end of
			// the arrow tween.
			m_bMoveOK = false;
		}

		// UIPanelの clipOffset 補正
		if( m_tpScrollView.enabled == true )
		{
			// Keeps clipOffset in step with the scroll tween on every frame it runs.
			MoveUIPanelOffset();
		}
	}

	/// <summary>
	/// 移動開始.
	/// </summary>
	void StartToMove()
	{
		GameObject goArrow = null;

		goArrow = MakeObj();
		SetScrollViewTween();
		SetTweener( goArrow );
	}

	GameObject MakeObj()
	{
		// Prefabから矢印Objを生成する.
		GameObject goArrow = null;
		goArrow = GameObject.Instantiate( m_goArrow );
		// Kept hidden until SetTweener has given it a zero starting height.
		goArrow.SetActive( false );		// エフェクト瞬間を非表示

		// 配置.
		goArrow.transform.parent = m_trArrowRoot;
		goArrow.transform.position = m_trToMove[m_iStartPos_now].position;
		goArrow.transform.localScale = Vector3.one;

		// 移動行先に向ける。
		float fAngle = 0;
		// The vector points from the next station back to the arrow, so atan2 gives the angle of
		// the backward direction.
		float fX = goArrow.transform.position.x - m_trToMove[m_iStartPos_now + 1].position.x;
		float fY = goArrow.transform.position.y - m_trToMove[m_iStartPos_now + 1].position.y;
		fAngle = Mathf.Atan2( fY, fX ) * Mathf.Rad2Deg;
		// The +90 makes an up-pointing sprite face forward. Example: next station straight above
		// gives atan2(-d, 0) = -90, so rotation 0. Next station to the right gives 180, so 270,
		// which turns the arrow to the right.
		goArrow.transform.rotation = Quaternion.Euler( new Vector3( 0, 0, fAngle + 90 ) ); // 向きの基点が右向きなので、真上. . .

		return goArrow;
	}

	/// <summary>
	/// ScrollViewの制御開始設定.
	/// </summary>
	void SetScrollViewTween()
	{
		m_tpScrollView.enabled = true;

		Vector3 vFrom = m_trScrollView.localPosition;
		m_tpScrollView.from = vFrom;

		// Scrolls by (current icon minus next icon) in local coordinates, so the next icon moves
		// to where the current one was.
		m_tpScrollView.to = vFrom + ( m_trToMove[m_iStartPos_now].localPosition - m_trToMove[m_iStartPos_now + 1].localPosition );

		// m_fMoveTimePer splits sc_fMoveTime over the legs. Example: 3 icons give 2 legs of 5
		// seconds each.
		m_tpScrollView.duration = m_fMoveTimePer;
		// When the scroll finishes, TweenerFinished_SV disables the tween, which ends the
		// clipOffset correction.
		m_tpScrollView.SetOnFinished( TweenerFinished_SV );

		BeginTwwen( m_tpScrollView );
	}

	/// <summary>
	/// Tweenerを仕込み.
	/// </summary>
	void SetTweener( GameObject goArrow )
	{
		// 見た目用調整 scale を UP.
		TweenScale tween = goArrow.AddComponent<TweenScale>();	
		// Zero Y scale, so the arrow grows out of the station along its length.
		tween.from = new Vector3(1, 0f, 1);

		UISprite spArrow = goArrow.GetComponent<UISprite>();
		AreaMap_Move_Arrow mmAM = goArrow.GetComponent<AreaMap_Move_Arrow>();
		// If either component is missing, the arrow stays inactive and no finish callback is
		// registered for this leg.
		if( spArrow == null || mmAM == null )
		{
			return;
		}

		GameObject goVertext = mmAM.GetVertex();
		if( goVertext == null )
		{
			return;
		}

		// The distance from the pivot to the vertex marker is the arrow's length at Y scale 1.
		float fOneMagnitude = ( goVertext.transform.position - goArrow.transform.position ).magnitude;
		// Ratio of the distance to the next station over the unit length. Example: vertex 20 units
		// away and next station 100 away gives Y scale 5, so the tip reaches the station.
		float fMagnitude = ( m_trToMove[m_iStartPos_now + 1].position - goArrow.transform.position ).magnitude / fOneMagnitude;

		tween.to = new Vector3(1f, fMagnitude, 1f);		// 1.0f は移動を止めている.

		tween.duration = m_fMoveTimePer;
		// TweenerFinished sets m_bMoveOK, which lets Update begin the next leg.
		tween.SetOnFinished( TweenerFinished );

		goArrow.SetActive( true );	// エフェクト瞬間を解除

		// 移動開始.
		BeginTwwen( tween );
	}

	/// <summary>
	/// Tween開始.
	/// </summary>
	void BeginTwwen( UITweener uitTweener )
	{
		// Resetting makes the tween start from its newly set from value. This matters because the
		// scroll tween is reused for every leg.
		uitTweener.ResetToBeginning();
		uitTweener.PlayForward();
	}

	// 矢印のTweenの終了通知.
	void TweenerFinished()
	{
		m_bMoveOK = true;
	}

	// Scroll.
	void TweenerFinished_SV()
	{
		m_tpScrollView.enabled = false;
	}

	/// <summary>
	/// UIPanel.clipOffset の微調整.
	/// </summary>
	void MoveUIPanelOffset()
	{
		Vector3 vAfter = m_trScrollView.localPosition;
		// The delta since the last frame, not since the start, so each frame only applies its own
		// movement.
		Vector3 vDistance = vAfter - m_v3SVLocalPos_Log;

		m_uipSV.clipOffset = new Vector2( ( m_uipSV.clipOffset.x - vDistance.x )
		                                 , ( m_uipSV.clipOffset.y - vDistance.y ) );

		// Sets the new baseline for the next frame's delta.
		m_v3SVLocalPos_Log = vAfter;
	}

	/// <summary>
	/// 移動ルートを求める.
	/// </summary>
	public int[] SeachRoute( int iStart, int iGoal )
	{
		// 現在地0始まりの為(0をオーバー参照して、Downした時用)
		if( iStart <= 0 )
		{
			iStart = 1;
		}

		if( iGoal <= 0 )
		{
			iGoal = 1;
		}

		//幅優先探索で使用する探索途中の配列
		Queue<List<int>> queue = new Queue<List<int>>();

		// 探索済みフラグ、iStartは探索済みに設定.
		bool[] visited = new bool[m_trIcon.Length];
		// visited is sized by the icon array, and larger station numbers are skipped below. iStart
		// must be a valid index of both visited and sc_iLinkList, whose entry 0 has no links and
		// whose stations run from 1 to 7.
		visited[iStart] = true;

		// 探索途中の配列の初期化.
		List<int> firstPath = new List<int>();
		firstPath.Add( iStart );
		queue.Enqueue( firstPath );

		// The queue holds whole paths. Because the search is breadth-first, the first path that
		// ends at the goal has the fewest stations. Example: start 2, goal 6 expands [2], then
		// [2,3], then [2,3,1] and [2,3,5], and returns [2,3,1,6]. If start equals goal it returns
		// a one-element path.
		while( queue.Count > 0 )
		{
			//queueから探索中のパスを取得、path[path.Count -1]で現在地
			List<int> path = queue.Dequeue();
			int here = path[path.Count - 1];

			//現在地がゴールだったらreturn path.ToArray()
			if( here == iGoal )
			{
				return path.ToArray();
			}

			//現在地からたどり着ける1駅先への移動ルートを取得し、queueとvisitedを更新して再ループ.
			foreach( int station in sc_iLinkList[here] )
			{
				// 範囲外は除外.
				if( visited.Length <= station )
				{
					continue;
				}

				if( visited[station] == true )
				{
					continue;
				}
				
				// Each branch gets its own copy, so sibling paths do not share one list.
				List<int> newPath = new List<int>();
				for( int cnt = 0; cnt < path.Count; cnt++ )
				{
					newPath.Add( path[cnt] );
				}

				newPath.Add( station );

				queue.Enqueue( newPath );

				// A station is marked when it is enqueued, not when it is dequeued, so it enters
				// the queue at most once.
				visited[station] = true;	// ループ防止.
			}
		}

		//ここに来たってことは駅がつながって無いってこと.
		return null;
	}
}
