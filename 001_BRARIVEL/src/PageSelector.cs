/*
 * Pages a list of GameObjects across a two-page spread: one page slice goes into the first grid
 * and the next slice into the second grid. Init or Rearrange parks every object off-screen under
 * its original parent, then CreatePage fills each grid with its slice. DidTapLeft and DidTapRight
 * move the spread by two pages, park the objects again and refill the grids. The left and right
 * arrows each have an "original" and a "skip" sprite, and these sprite states also drive
 * wrap-around from one end to the other. All methods share m_params and PageNum, so Init must run
 * before any other call.
 */
using UnityEngine;
using System;

public class PageSelector
{
    /// <summary>
    /// Holds all configuration for the selector. Init stores the instance itself, so later changes
    /// to its fields are seen by the paging methods.
    /// </summary>
    public class Params
    {
        public Transform uigrid1;
        public Transform uigrid2;
        /// <summary>
        /// When true, CreatePage does not fill the matching grid; it hands each object in the page
        /// slice to SetListItem instead.
        /// </summary>
        public bool hasHaiti1;
        public bool hasHaiti2;
        public UIButton leftArrow;
        public UIButton rightArrow;

        /// <summary>
        /// The full list being paged. Null entries are skipped when parking and counting, but
        /// CreatePage indexes it without a null check.
        /// </summary>
        public System.Collections.Generic.List<GameObject> objects;
        /// <summary>
        /// Items per page for each grid, used both to slice objects and to compute the page count
        /// (2 × active ÷ (uigrid1Max + uigrid2Max)).
        /// </summary>
        public int uigrid1Max;
        public int uigrid2Max;

        public UILabel leftPageLabel;
        public UILabel rightPageLabel;
        /// <summary>
        /// When both sprites of a side are set, a tap while the skip sprite shows wraps to the
        /// other end of the list instead of stopping.
        /// </summary>
        public UISprite leftOriginalArrow;
        public UISprite rightOriginalArrow;
        public UISprite leftSkipArrow;
        public UISprite rightSkipArrow;

        /// <summary>
        /// Called for each object in a page slice when the grid's hasHaiti flag is set.
        /// </summary>
        public Action<GameObject> SetListItem;
        /// <summary>
        /// Invoked after the objects are parked and before the new spread is built, so handlers see
        /// an empty layout.
        /// </summary>
        public Action NextPage;
        public Action PrePage;

        /// <summary>
        /// Only read by Reset, where it decides whether the left arrow shows on the first spread.
        /// </summary>
        public bool loopFlag;
    }
    Params m_params = null;

    public PageSelector ()
    {

    }

    /// <summary>
    /// The parent of the first object at Init time. Every parked object is returned here.
    /// </summary>
    Transform srcParent = null;
    /// <summary>
    /// High-water mark of every page number ever assigned. It only grows, because the setter takes
    /// the larger value.
    /// </summary>
    int m_maxPageNum = 0;

    int m_curentPageNum = 0;
    /// <summary>
    /// Setting the page also raises MaxPageNum. A backward move never lowers it.
    /// </summary>
    public int PageNum
    {
        get
        {
            return m_curentPageNum;
        }
        set
        {
            m_curentPageNum = value;
            MaxPageNum = m_curentPageNum;
        }
    }
    /// <summary>
    /// Returns the highest page seen plus one. After Init(p, 0) the two CreatePage calls record
    /// pages 0 and 1, so this returns 2.
    /// </summary>
    public int MaxPageNum
    {
        get
        {
            return m_maxPageNum + 1;
        }
        set
        {
            m_maxPageNum = Mathf.Max(m_maxPageNum, value);
        }
    }

    /// <summary>
    /// Rebuilds the first spread from scratch. Arrow visibility here depends on how many objects
    /// are currently active, not on the list length.
    /// </summary>
    public void Rearrange()
    {
        PageNum = 0;
        if (m_params != null)
        {
            foreach (var t in m_params.objects)
            {
                if(t == null)
                {
                    continue;
                }

                // Parking: each object goes back under srcParent at x = -10000 with unit scale,
                // and its children are hidden. This must happen before CreatePage so items from
                // the previous spread don't stay in a grid.
                t.transform.parent = srcParent;
                t.transform.localPosition = new Vector3(-10000, 0, 0);
                t.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform n in t.transform)
                {
                    n.gameObject.SetActive(false);
                }
            }

            // The first call uses the default page 0 and the second uses page 1, which matches
            // PageNum = 0.
            CreatePage(m_params.uigrid1Max, m_params.uigrid1,m_params.hasHaiti1, m_params.objects);
            CreatePage(m_params.uigrid2Max, m_params.uigrid2,m_params.hasHaiti2, m_params.objects, 1);

            if (m_params.leftArrow != null)
            {
                m_params.leftArrow.gameObject.SetActive(false);

                if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
                {
                    m_params.leftArrow.gameObject.SetActive(true);

                    m_params.leftOriginalArrow.gameObject.SetActive(false);
                    m_params.leftSkipArrow.gameObject.SetActive(true);
                }
            }

            if (m_params.rightArrow != null)
            {
                m_params.rightArrow.gameObject.SetActive(true);
            }

            // With two grids, arrows are hidden when all active objects fit in one spread, for
            // example 6 items with capacities 3 and 3.
            if (m_params.uigrid2 != null)
            {
                if (GetActiveObjectNum() <= m_params.uigrid1Max + m_params.uigrid2Max)
                {
                    if (m_params.leftArrow != null)
                    {
                        m_params.leftArrow.gameObject.SetActive(false);
                    }
                    if (m_params.rightArrow != null)
                    {
                        m_params.rightArrow.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // With a single grid, arrows are hidden only when there are strictly fewer active
                // objects than one page holds.
                if (GetActiveObjectNum() < m_params.uigrid1Max)
                {
                    if (m_params.leftArrow != null)
                    {
                        m_params.leftArrow.gameObject.SetActive(false);
                    }
                    if (m_params.rightArrow != null)
                    {
                        m_params.rightArrow.gameObject.SetActive(false);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Sets up paging, builds the spread starting at page, and binds the arrow click handlers.
    /// Unlike Rearrange, it uses the total list count rather than the active count.
    /// </summary>
    public void Init(Params p, int page = 0)
    {
        m_params = p;
        // An empty or null list only hides both arrows. In that case srcParent is never set and no
        // grid is filled.
        if (p.objects == null || p.objects.Count == 0)
        {
            m_params.leftArrow.gameObject.SetActive(false);
            m_params.rightArrow.gameObject.SetActive(false);
            return;
        }

        // srcParent is taken from element 0 before the loop that skips nulls, so the first entry
        // must exist.
        srcParent = m_params.objects[0].transform.parent;
        foreach (var t in m_params.objects)
        {
            if(t == null)
            {
                continue;
            }

                t.transform.parent = srcParent;
            t.transform.localPosition = new Vector3(-10000, 0, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform n in t.transform)
            {
                n.gameObject.SetActive(false);
            }
        }

        // The grids get pages page and page + 1, so callers should pass an even page to stay
        // aligned with the two-page steps of the tap handlers.
        PageNum = page;
        CreatePage(p.uigrid1Max, p.uigrid1, p.hasHaiti1, p.objects, PageNum);
        CreatePage(p.uigrid2Max, p.uigrid2, p.hasHaiti2, p.objects, PageNum+1);

        m_params.leftArrow.gameObject.SetActive(false);
        m_params.rightArrow.gameObject.SetActive(true);


        // Handlers are bound only when paging is needed. When everything fits, the arrows stay
        // hidden with no click handler.
        if (p.uigrid2 != null)
        {

            if (p.objects.Count <= p.uigrid1Max + p.uigrid2Max)
            {
                if (p.leftArrow != null)
                {
                    p.leftArrow.gameObject.SetActive(false);
                }
                if (p.rightArrow != null)
                {
                    p.rightArrow.gameObject.SetActive(false);
                }
            }
            else
            {
                if (p.leftArrow != null)
                {
                    EventDelegate.Set(p.leftArrow.onClick, DidTapLeft);
                }

                // Start state for a first spread: the left arrow shows its skip sprite, so tapping
                // it wraps to the end, and the right arrow shows its normal sprite.
                if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
                {
                    p.leftArrow.gameObject.SetActive(true);

                    m_params.leftOriginalArrow.gameObject.SetActive(false);
                    m_params.leftSkipArrow.gameObject.SetActive(true);

                    m_params.rightSkipArrow.gameObject.SetActive(false);
                    m_params.rightOriginalArrow.gameObject.SetActive(true);
                }

                if (p.rightArrow != null)
                {
                    EventDelegate.Set(p.rightArrow.onClick, DidTapRight);
                }
            }
        }
        else
        {
            // The single-grid case uses the same start state but hides the arrows only when the
            // count is below one page.
            if (p.objects.Count < p.uigrid1Max)
            {
                if (p.leftArrow != null)
                {
                    p.leftArrow.gameObject.SetActive(false);
                }
                if (p.rightArrow != null)
                {
                    p.rightArrow.gameObject.SetActive(false);
                }
            }
            else
            {
                if (p.leftArrow != null)
                {
                    EventDelegate.Set(p.leftArrow.onClick, DidTapLeft);
                }

                if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
                {
                    p.leftArrow.gameObject.SetActive(true);

                    m_params.leftOriginalArrow.gameObject.SetActive(false);
                    m_params.leftSkipArrow.gameObject.SetActive(true);

                    m_params.rightSkipArrow.gameObject.SetActive(false);
                    m_params.rightOriginalArrow.gameObject.SetActive(true);
                }

                if (p.rightArrow != null)
                {
                    EventDelegate.Set(p.rightArrow.onClick, DidTapRight);
                }
            }
        }
    }

    /// <summary>
    /// Re-derives arrow visibility and sprite states from the current PageNum and active object
    /// count, without moving any objects.
    /// </summary>
    public void Reset()
    {
        int activeObjNum = GetActiveObjectNum();
        // This is the total page count, rounded up and then made even so that it counts whole
        // spreads. Example: 7 active, capacities 3 + 3 → ceil(14 / 6) = 3 → 4, so the spreads
        // start at pages 0 and 2.
        int max = (int)Mathf.Ceil(2f * activeObjNum / (m_params.uigrid1Max + m_params.uigrid2Max));

        max += (max & 1);

        if (PageNum == 0)
        {
            // A max of 0 or 2 means at most one spread exists, so neither arrow is needed.
            if (max == 0 || max == 2)
            {
                m_params.leftArrow.gameObject.SetActive(false);
                m_params.rightArrow.gameObject.SetActive(false);
            }
            else
            {
                // On the first of several spreads, right shows its normal sprite and left its skip
                // sprite. The left arrow itself stays visible only if loopFlag is set.
                m_params.leftArrow.gameObject.SetActive(m_params.loopFlag);
                m_params.rightArrow.gameObject.SetActive(true);

                if (m_params.rightOriginalArrow != null)
                {
                    m_params.rightOriginalArrow.gameObject.SetActive(true);
                }
                if (m_params.leftOriginalArrow != null)
                {
                    m_params.leftOriginalArrow.gameObject.SetActive(false);
                }

                if (m_params.rightSkipArrow != null)
                {
                    m_params.rightSkipArrow.gameObject.SetActive(false);
                }
                if (m_params.leftSkipArrow != null)
                {
                    m_params.leftSkipArrow.gameObject.SetActive(true);
                }
            }
        }
        else
        {


            // Last spread: the right arrow is hidden and its skip sprite is turned on. The left
            // arrow shows its normal sprite.
            if (PageNum + 2 >= max)
            {
                m_params.leftArrow.gameObject.SetActive(true);
                m_params.rightArrow.gameObject.SetActive(false);

                if (m_params.rightOriginalArrow != null)
                {
                    m_params.rightOriginalArrow.gameObject.SetActive(false);
                }
                if (m_params.leftOriginalArrow != null)
                {
                    m_params.leftOriginalArrow.gameObject.SetActive(true);
                }

                if (m_params.rightSkipArrow != null)
                {
                    m_params.rightSkipArrow.gameObject.SetActive(true);
                }
                if (m_params.leftSkipArrow != null)
                {
                    m_params.leftSkipArrow.gameObject.SetActive(false);
                }
            }
            else
            {
                m_params.leftArrow.gameObject.SetActive(true);
                m_params.rightArrow.gameObject.SetActive(true);

                if (m_params.rightOriginalArrow != null)
                {
                    m_params.rightOriginalArrow.gameObject.SetActive(true);
                }
                if (m_params.leftOriginalArrow != null)
                {
                    m_params.leftOriginalArrow.gameObject.SetActive(true);
                }

                if (m_params.rightSkipArrow != null)
                {
                    m_params.rightSkipArrow.gameObject.SetActive(false);
                }
                if (m_params.leftSkipArrow != null)
                {
                    m_params.leftSkipArrow.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves back one spread. On the first spread, if the left skip sprite is showing, it wraps to
    /// the last spread through DidTapRight.
    /// </summary>
    void DidTapLeft()
    {
        int tmp = PageNum;

        // Both arrows are turned on first. The branches below hide or restyle one of them as
        // needed.
        m_params.leftArrow.gameObject.SetActive(true);
        m_params.rightArrow.gameObject.SetActive(true);

        tmp -= 2;

        // A move to page 0 or below clamps to the first spread. tmp is clamped as well, because it
        // is assigned to PageNum after the branch.
        if (tmp <= 0)
        {

            PageNum = 0;
            tmp = 0;

            if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
            {
                // The skip sprite being active marks the wrap case. The swap to the original
                // sprite happens before DidTapRight so its visual state is already correct
                // afterwards.
                if (m_params.leftSkipArrow.gameObject.GetActive())
                {
                    m_params.leftOriginalArrow.gameObject.SetActive(true);
                    m_params.leftSkipArrow.gameObject.SetActive(false);

                    // This is integer division, so it is not rounded up as in Reset. With 7 active
                    // and capacities 3 + 3, max = 2 and PageNum = 0, and DidTapRight then computes
                    // its own rounded max of 4 and lands on page 2.
                    int max = 2 * GetActiveObjectNum() / (m_params.uigrid1Max + m_params.uigrid2Max);

                    PageNum = max - 2;

                    DidTapRight();
                    return;
                }
                else
                {

                    // Arriving at the first spread normally switches left to its skip sprite, so
                    // the next left tap wraps, and restores the normal sprite on the right.
                    if (m_params.leftOriginalArrow.gameObject.GetActive())
                    {
                        m_params.leftOriginalArrow.gameObject.SetActive(false);
                        m_params.leftSkipArrow.gameObject.SetActive(true);

                        m_params.rightOriginalArrow.gameObject.SetActive(true);
                        m_params.rightSkipArrow.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Without skip sprites the first spread simply has no left arrow.
                m_params.leftArrow.gameObject.SetActive(false);
            }


        }
        else
        {
            // Any middle spread shows the normal sprites on both sides.
            if (m_params.rightOriginalArrow != null && m_params.rightSkipArrow != null)
            {
                m_params.rightOriginalArrow.gameObject.SetActive(true);
                m_params.rightSkipArrow.gameObject.SetActive(false);
            }

            if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
            {
                m_params.leftOriginalArrow.gameObject.SetActive(true);
                m_params.leftSkipArrow.gameObject.SetActive(false);
            }
        }


        // tmp is already 0 here if the move was clamped.
        PageNum = tmp;

        foreach (var t in m_params.objects)
        {
            if(t == null)
            {
                continue;
            }

                t.transform.parent = srcParent;
            t.transform.localPosition = new Vector3(-10000, 0, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform n in t.transform)
            {
                n.gameObject.SetActive(false);
            }
        }

        // The order is park, then notify, then build, matching DidTapRight.
        if (m_params.PrePage != null)
        {
            m_params.PrePage.Invoke();
        }

        CreatePage(m_params.uigrid1Max, m_params.uigrid1,  m_params.hasHaiti1,m_params.objects, PageNum);
        CreatePage(m_params.uigrid2Max, m_params.uigrid2,  m_params.hasHaiti2,m_params.objects, PageNum +1);
    }
    /// <summary>
    /// Counts non-null list entries that report active. Reset and both tap handlers compute page
    /// totals from this, so inactive objects take up no page slots.
    /// </summary>
    private int GetActiveObjectNum()
    {
        int cnt = 0;
        foreach (var t in m_params.objects)
        {
            if(t != null)
            {
                cnt += t.GetActive() ? 1 : 0;
            }

        }

        return cnt;
    }

    /// <summary>
    /// Moves forward one spread and clamps to the last spread. On the last spread, if the right
    /// skip sprite is showing, it wraps to the first spread through DidTapLeft.
    /// </summary>
    void DidTapRight()
    {
        int tmp = PageNum;
        // This is the same rounded-up, even page total as in Reset.
        int max = (int)Mathf.Ceil(2f * GetActiveObjectNum() / (m_params.uigrid1Max + m_params.uigrid2Max));

        max += (max & 1);

        m_params.leftArrow.gameObject.SetActive(true);
        m_params.rightArrow.gameObject.SetActive(true);

        tmp += 2;

        // The clamp uses max - 2, the first page of the last spread. Example: max 4 at PageNum 0
        // gives tmp 2 ≥ 2, so PageNum becomes 2.
        if (tmp >= max - 2)
        {

            PageNum = max - 2;

            PageNum = ((PageNum & 1) == 1 ) ? max : PageNum;
            if (m_params.rightOriginalArrow != null && m_params.rightSkipArrow != null)
            {
                // Wrap case: setting PageNum to 2 lets DidTapLeft subtract 2 and land on 0, and
                // DidTapLeft then builds the first spread.
                if (m_params.rightSkipArrow.gameObject.GetActive())
                {
                    m_params.rightOriginalArrow.gameObject.SetActive(true);
                    m_params.rightSkipArrow.gameObject.SetActive(false);

                    PageNum = 2;


                    DidTapLeft();
                    return;
                }
                else
                {

                    // Arriving at the last spread normally switches right to its skip sprite, so
                    // the next right tap wraps, and restores the normal sprite on the left.
                    if (m_params.rightOriginalArrow.gameObject.GetActive())
                    {
                        m_params.rightOriginalArrow.gameObject.SetActive(false);
                        m_params.rightSkipArrow.gameObject.SetActive(true);

                        m_params.leftOriginalArrow.gameObject.SetActive(true);
                        m_params.leftSkipArrow.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Without skip sprites the last spread simply has no right arrow.
                m_params.rightArrow.gameObject.SetActive(false);
            }
        }
        else
        {
            // This is a normal forward step into a middle spread.
            PageNum = tmp;
            if (m_params.rightOriginalArrow != null && m_params.rightSkipArrow != null)
            {
                m_params.rightOriginalArrow.gameObject.SetActive(true);
                m_params.rightSkipArrow.gameObject.SetActive(false);
            }

            if (m_params.leftOriginalArrow != null && m_params.leftSkipArrow != null)
            {
                m_params.leftOriginalArrow.gameObject.SetActive(true);
                m_params.leftSkipArrow.gameObject.SetActive(false);
            }
        }

        // The parking must come before CreatePage, because AddChild only moves the objects that
        // belong to the new slice.
        foreach (var t in m_params.objects)
        {
            if(t == null)
            {
                continue;
            }

                t.transform.parent = srcParent;
            t.transform.localPosition = new Vector3(-10000, 0, 0);
            t.transform.localScale = new Vector3(1, 1, 1);
            foreach (Transform n in t.transform)
            {
                n.gameObject.SetActive(false);
            }
        }


        // NextPage fires after parking and before the grids are refilled.
        if (m_params.NextPage != null)
        {
            m_params.NextPage.Invoke();
        }

        CreatePage(m_params.uigrid1Max, m_params.uigrid1,  m_params.hasHaiti1,m_params.objects, PageNum);
        CreatePage(m_params.uigrid2Max, m_params.uigrid2,  m_params.hasHaiti2,m_params.objects, PageNum +1);
    }

    /// <summary>
    /// Fills one grid with page pageNum, meaning objects [pageNum × max, pageNum × max + max). It
    /// returns true only when a real grid was filled, and false for the hasHaiti path, a null grid,
    /// or an empty slice.
    /// </summary>
    bool CreatePage(int max, Transform grid, bool haiti, System.Collections.Generic.List<GameObject> objs, int pageNum = 0)
    {
        // Both labels are written on every call. Each spread calls this twice, so after a spread
        // is built the labels hold the values from the second call: pageNum + 1 and pageNum + 2
        // relative to the first grid's page.
        if (m_params.leftPageLabel != null)
        {
            m_params.leftPageLabel.text = pageNum.ToString();
        }
        if (m_params.rightPageLabel != null)
        {
            m_params.rightPageLabel.text = (pageNum + 1).ToString();
        }

        // Even pages that are only rendered raise the MaxPageNum high-water mark.
        MaxPageNum = pageNum;

        // Example: page 3 with 4 per page covers indices 12 to 15. Indices past objs.Count are
        // skipped, so a short final page is allowed.
        int cnt = pageNum * max;
        int tmax = pageNum * max + max;
        // A zero per-page capacity gives tmax 0, so nothing is added.
        if (tmax > 0)
        {
            if (haiti)
            {
                for (int i = cnt; i < tmax; i++)
                {
                    if (i < objs.Count)
                    {
                        if(m_params.SetListItem != null)
                        {
                            m_params.SetListItem.Invoke(objs[i]);
                        }
                    }
                }
            }
            else
            {
                UIGrid uigrid = null;

                // A missing second grid ends here, so a single-grid setup only ever fills uigrid1.
                if (grid == null)
                {
                    return false;
                }
                uigrid = grid.GetComponent<UIGrid>();

                for (int i = cnt; i < tmax; i++)
                {
                    if (i < objs.Count)
                    {
                        // UIGrid.AddChild reparents the object into the grid. Its children, hidden
                        // while parked, are shown again here.
                        uigrid.AddChild(objs[i].transform);
                        objs[i].transform.localScale = new Vector3(1, 1, 1);
                        foreach (Transform n in objs[i].transform)
                        {

                            n.gameObject.SetActive(true);
                        }
                    }
                }
                // hideInactive leaves inactive objects out of the layout, and repositionNow makes
                // the grid re-lay out its children on its next update.
                if (uigrid != null)
                {
                    uigrid.hideInactive = true;
                    uigrid.repositionNow = true;
                }

                return true;
            }

        }

        return false;
    }
}
