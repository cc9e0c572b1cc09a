/*
 * Base for paged UI that turns pages by horizontal swipe or by arrow buttons. Update samples touch
 * positions from an InputManager, and on release a long, roughly horizontal, straight swipe starts
 * the PlayPageAnim coroutine, as do arrow clicks. The coroutine hides both arrows and runs
 * PreTurnPageEvent, then the left or right Pre events. It waits for the page animation, sets
 * NowPage, runs the matching Post events, restores the arrows with SetArrow and runs
 * PostTurnPageEvent. m_isPlaying blocks new turns until that sequence ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ブック操作用基底クラス
/// 背景以外
/// </summary>
public class BookComponent : MonoBehaviour
{
    /// <summary>
    /// 左矢印
    /// </summary>
    public UIButton buttonArrowLeft;

    /// <summary>
    /// 右矢印
    /// </summary>
    public UIButton buttonArrowRight;

    //ページ枚数
    public int m_pageMax;

    //アニメーション用のコントローラ
    public AnimationController m_PageAnimCtrl;

    /// <summary>
    /// 瞬間的に何ピクセル動いたらぺらぺら動くとみなすか
    /// </summary>
    public float m_thPlayPageAnim = 120f;

    /// <summary>
    /// Last swipe's length, its dot product with up, and how closely its final samples agree with
    /// the whole swipe; all are recomputed on each release.
    /// </summary>
    protected float m_dist;
    protected float m_dot;
    protected float m_dot2;
    protected bool m_isPlaying;

    protected InputManager m_inputMng;

    /// <summary>
    /// ターン中左右問わず実行
    /// </summary>
    public List<EventDelegate> PreTurnPageEvent = new List<EventDelegate>();
    public List<EventDelegate> PostTurnPageEvent = new List<EventDelegate>();
    
    /// <summary>
    /// 右から左のターンを実行
    /// </summary>
    public List<EventDelegate> PreTurnLeftEvent = new List<EventDelegate>();
    public List<EventDelegate> PostTurnLeftEvent = new List<EventDelegate>();

    /// <summary>
    /// 左から右のターンを実行
    /// </summary>
    public List<EventDelegate> PreTurnRightEvent = new List<EventDelegate>();
    public List<EventDelegate> PostTurnRightEvent = new List<EventDelegate>();

    /// <summary>
    /// Touch samples of the current drag, oldest first; it holds at most cPosListCount - 1 entries
    /// because the trim runs after each add.
    /// </summary>
    protected List<Vector2> m_PosList = new List<Vector2>();

    protected readonly int cPosListCount = 20;
    /// <summary>
    /// How many samples back the end of the swipe is measured from.
    /// </summary>
    protected readonly int cShortCount = 5;

    #region プロパティ
    /// <summary>
    /// 現在のページ (0 ～)
    /// </summary>
    public int NowPage { get; protected set; }
    /// <summary>
    /// 次のページ (0 ～)
    /// </summary>
    public int NextPage { get; protected set; }
    /// <summary>
    /// ページループするか
    /// </summary>
    public bool IsPageLoop { get; protected set; }
    /// <summary>
    /// ページ遷移できるか
    /// </summary>
    public bool IsEnable { get; set; }
    #endregion

    #region 仮想メソッド
    protected virtual void Awake()
    {
        // Page turning starts enabled; IsEnable gates only swipe turns, not arrow clicks.
        IsEnable = true;
    }

    protected virtual void Start()
    {
        // Reuses any InputManager in the scene, or adds one here wired to the UI camera.
        m_inputMng = FindObjectOfType(typeof(InputManager)) as InputManager;
        if(m_inputMng == null)
        {
            m_inputMng = gameObject.AddComponent<InputManager>();
            m_inputMng.m_mainCamera = UICamera.mainCamera;
        }
        if(buttonArrowLeft != null)
        {
            EventDelegate.Add(buttonArrowLeft.onClick, onClickLeft);
        }
        if(buttonArrowRight != null)
        {
            EventDelegate.Add(buttonArrowRight.onClick, onClickRight);
        }
        // Arrow visibility is set here once and again after every turn.
        SetArrow();
    }

    protected virtual void Update()
    {
        OnTurnPage();
    }
    #endregion

    #region メソッド
    /// <summary>
    /// 左矢印のオンクリックイベントをセットする
    /// </summary>
    public void SetOnClickLeft()
    {
        if(buttonArrowLeft != null)
        {
            // Set replaces any delegates already on the button, unlike the Add in Start.
            EventDelegate.Set(buttonArrowLeft.onClick, onClickLeft);
        }
    }

    /// <summary>
    /// 右矢印のオンクリックイベントをセットする
    /// </summary>
    public void SetOnClickRight()
    {
        if(buttonArrowRight != null)
        {
            EventDelegate.Set(buttonArrowRight.onClick, onClickRight);
        }
    }

    /// <summary>
    /// PageIn処理の開始
    /// </summary>
    public void StartPageIn(System.Action callback)
    {
        StartCoroutine(_StartPageIn(callback));
    }

    /// <summary>
    /// PageIn処理
    /// </summary>
    protected IEnumerator _StartPageIn(System.Action callback)
    {
        if(m_PageAnimCtrl != null)
        {
            m_PageAnimCtrl.PlayForceInAnimation();
            // The do-while yields at least one frame before the first IsInAnimationEnd test;
            // without a controller the callback runs at once.
            do
            {
                yield return null;
            }
            while(!m_PageAnimCtrl.IsInAnimationEnd());
        }
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// PageOut処理の開始
    /// </summary>
    public void StartPageOut(System.Action callback)
    {
        StartCoroutine(_StartPageOut(callback));
    }

    /// <summary>
    /// PageOut処理
    /// </summary>
    protected IEnumerator _StartPageOut(System.Action callback)
    {
        if(m_PageAnimCtrl != null)
        {
            m_PageAnimCtrl.PlayForceOutAnimation();
            do
            {
                yield return null;
            }
            while(!m_PageAnimCtrl.IsOutAnimationEnd());
        }
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// ページターンできるかのチェック
    /// </summary>
    protected void OnTurnPage()
    {
        if (m_isPlaying)
        {
            return;
        }

        if(m_inputMng == null)
        {
            return;
        }

        // Began resets the samples, while Moved and Stationary append, so a finger held still
        // keeps adding the same point.
        if (m_inputMng.TouchPhase == TouchPhase.Began)
        {
            m_PosList.Clear();
            m_PosList.Add(m_inputMng.TouchPos);
        }
        else if (m_inputMng.TouchPhase == TouchPhase.Moved ||
            m_inputMng.TouchPhase == TouchPhase.Stationary)
        {

            m_PosList.Add(m_inputMng.TouchPos);

            // ある程度の数まで来たら古い情報から削除していく
            while (m_PosList.Count >= cPosListCount)
            {
                // Dropping the oldest sample keeps only the recent part of a long drag, so vDir
                // spans at most 19 samples back rather than the whole touch.
                m_PosList.RemoveAt(0);
            }
        }
        else if (m_inputMng.TouchPhase == TouchPhase.Ended)
        {
            // A release with no samples, such as Ended without a Began, is ignored.
            if(!IsEnable || m_PosList == null || m_PosList.Count <= 0)
            {
                return;
            }
            // スワイプした方向を入手し
            Vector2 vDir = m_inputMng.TouchPos - m_PosList[0];

            // 少し昔
            int index = m_PosList.Count - cShortCount;
            // With fewer than five samples the first one is used, which makes vDirX equal vDir and
            // m_dot2 equal 1.
            index = Mathf.Max(index, 0);

            // 直近どこの上を通過したか
            Vector2 vDirX = m_inputMng.TouchPos - m_PosList[index];

            m_dot2 = Vector2.Dot(vDirX.normalized, vDir.normalized);

            m_dist = vDir.magnitude;
            // Example: from (0,0) to (200,30), m_dist is about 202, over 120, and m_dot is about
            // 0.15, inside ±0.7, meaning more than about 45 degrees from vertical; a straight path
            // keeps m_dot2 near 1, above 0.9.
            m_dot = Vector2.Dot(vDir.normalized, Vector2.up);

            //何ピクセル以上移動したとき発動するか
            if ((m_dist > m_thPlayPageAnim) && (m_dot > -0.7f && m_dot < 0.7f)
                && m_dot2 > 0.9f)
            {
                //右から左へ
                bool isBack = vDir.x > 0;
                // A swipe with positive X sets isBack and aims at NowPage - 1; without looping,
                // the turn starts only if a page exists on that side.
                if(IsPageLoop || (isBack && NowPage > 0) ||
                    (!isBack && NowPage < m_pageMax - 1))
                {
                    StartCoroutine(PlayPageAnim(isBack));
                }
            }
        }
    }

    /// <summary>
    /// ページターン
    /// </summary>
    protected IEnumerator PlayPageAnim(bool isBack)
    {
        if (buttonArrowLeft != null)
        {
            buttonArrowLeft.gameObject.SetActive(false);
        }

        if (buttonArrowRight != null)
        {
            buttonArrowRight.gameObject.SetActive(false);
        }

        EventDelegate.Execute(PreTurnPageEvent);

        // Set after PreTurnPageEvent runs, so those handlers still see m_isPlaying false.
        m_isPlaying = true;
                
        if (!isBack)
        {
            //右から左へ
            NextPage = NowPage + 1;
            // Going forward past the last page wraps to 0 when looping and otherwise stays on the
            // last page; with m_pageMax 3 and NowPage 2 that is 0 or 2.
            if (NextPage >= m_pageMax)
            {
                NextPage = IsPageLoop ? 0 : m_pageMax - 1;
            }

            EventDelegate.Execute(PreTurnLeftEvent);

            if (m_PageAnimCtrl != null)
            {
                m_PageAnimCtrl.PlayInAnimation();
                while (!m_PageAnimCtrl.IsInAnimationEnd())
                {
                    yield return true;
                }
            }
            // NowPage changes only after the animation, so Pre handlers read the old page from
            // NowPage and the target from NextPage.
            NowPage = NextPage;

            EventDelegate.Execute(PostTurnLeftEvent);
        }
        else
        {
            //左から右へ
            NextPage = NowPage - 1;
            if(NextPage < 0)
            {
                NextPage = IsPageLoop ? m_pageMax - 1 : 0;
            }
            EventDelegate.Execute(PreTurnRightEvent);

            if (m_PageAnimCtrl != null)
            {
                m_PageAnimCtrl.PlayOutAnimation();
                // Backward turns play the out animation and wait on IsAnimationEnd rather than
                // IsInAnimationEnd.
                while (!m_PageAnimCtrl.IsAnimationEnd())
                {
                    yield return true;
                }
            }
            NowPage = NextPage;

            EventDelegate.Execute(PostTurnRightEvent);
        }

        m_isPlaying = false;

        SetArrow();

        EventDelegate.Execute(PostTurnPageEvent);
    }

    public void SetArrow()
    {
        if (buttonArrowLeft != null)
        {
            // With looping, both arrows show whenever there is more than one page; otherwise each
            // shows only if a page lies in its direction, so page 0 of 3 shows only the right
            // arrow.
            buttonArrowLeft.gameObject.SetActive(IsPageLoop && m_pageMax > 1 || !IsPageLoop && NowPage > 0);
        }

        if (buttonArrowRight != null)
        {
            buttonArrowRight.gameObject.SetActive(IsPageLoop && m_pageMax > 1 || !IsPageLoop && NowPage < m_pageMax - 1);
        }
    }

    protected void onClickLeft()
    {
        // Arrow clicks check only for a running turn; left goes back a page and right goes
        // forward.
        if(m_isPlaying)
        {
            return;
        }
        StartCoroutine(PlayPageAnim(true));
    }

    protected void onClickRight()
    {
        if(m_isPlaying)
        {
            return;
        }
        StartCoroutine(PlayPageAnim(false));
    }
    #endregion
}
