/*
 * Simpler swipe-driven book: Update samples touches from an InputManager found at Start, and on a
 * long, roughly horizontal, straight release it runs PlayPageAnim. That coroutine calls
 * PreTurnPage and plays the in animation for a back turn or the out animation for a forward one.
 * It then calls PostPageBack or PostPageNext, which subclasses can override; the base versions
 * move m_nowpage within 0 to m_pagenum - 1. m_isPlaying makes touch input ignored until the
 * coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>  
/// ブック操作用基底クラス 
/// </summary>
public class BookController : MonoBehaviour
{
    //ページ枚数
    public int m_pagenum = 0;

    //現在のページ
    public int m_nowpage = 0;

    //アニメーション用のコントローラ
    public AnimationController m_PageAnimCtrl;
    
    
    protected float m_dist;
    protected float m_dot;
    protected float m_dot2;
    protected bool m_isPlaying;

    protected InputManager m_inputMng;

    /// <summary>
    /// 瞬間的に何ピクセル動いたらぺらぺら動くとみなすか
    /// </summary>
    public float m_thPlayPageAnim = 120;

    protected List<Vector2> m_PosList = new List<Vector2>();

    protected readonly int cPosListCount = 20;
    protected readonly int cShortCount = 5;

    protected virtual void Start()
    {
        // No InputManager is created here, so one must already exist in the scene.
        m_inputMng = FindObjectOfType(typeof(InputManager)) as InputManager; ;
    }

    protected virtual void Update()
    {
        OnTurnPage();
    }

    protected void OnTurnPage()
    {
        if (m_isPlaying)
        {
            return;
        }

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
                m_PosList.RemoveAt(0);
            }
        }
        else if (m_inputMng.TouchPhase == TouchPhase.Ended)
        {
            // スワイプした方向を入手し
            Vector2 vDir = m_inputMng.TouchPos - m_PosList[0];

            // 少し昔
            int index = m_PosList.Count - cShortCount;
            index = Mathf.Max(index, 0);

            // 直近どこの上を通過したか
            Vector2 vDirX = m_inputMng.TouchPos - m_PosList[index];

            m_dot2 = Vector2.Dot(vDirX.normalized, vDir.normalized);

            m_dist = vDir.magnitude;
            m_dot = Vector2.Dot(vDir.normalized, Vector2.up);

            //何ピクセル以上移動したとき発動するか
            if ((m_dist > m_thPlayPageAnim) && (m_dot > -0.7f && m_dot < 0.7f)
                && m_dot2 > 0.9f)
            {
                //右から左へ
                bool isBack = !(vDir.x > 0);
                // Unlike BookComponent, a swipe with X zero or negative counts as going back.
                if ((isBack && m_nowpage != 0) ||
                    (!isBack && m_nowpage != m_pagenum))
                {
                    StartCoroutine(PlayPageAnim(isBack));
                }
            }
        }

    }
    protected IEnumerator PlayPageAnim(bool isBack)
    {
        // Set before PreTurnPage, so the hook runs with touch input already blocked.
        m_isPlaying = true;

        PreTurnPage();

        //たまには戻る
        if (isBack)
        {
            m_PageAnimCtrl.PlayInAnimation();
            while (!m_PageAnimCtrl.IsInAnimationEnd())
            {
                yield return true;
            }
            PostPageBack();
        }
        else
        {
            m_PageAnimCtrl.PlayOutAnimation();
            while (!m_PageAnimCtrl.IsAnimationEnd())
            {
                yield return true;
            }
            PostPageNext();
        }

        m_isPlaying = false;
    }

    protected virtual void PreTurnPage()
    { }
    protected virtual void PostPageNext()
    {
        // Forward stops at the last page rather than wrapping, and back stops at 0.
        if (m_nowpage < m_pagenum - 1)
        {
            m_nowpage++;
        }
    }
    protected virtual void PostPageBack()
    {
        if (m_nowpage > 0)
        {
            m_nowpage--;
        }
    }
}
