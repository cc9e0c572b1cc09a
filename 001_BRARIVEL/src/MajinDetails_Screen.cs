/*
 * A book-style detail screen for demons. The static Open calls first request the library list, and
 * only on success do they load the screen prefab asynchronously and call the matching Init;
 * OpenMajinPage skips that request. Awake keeps a single screen through SharedInstance. Every page
 * change runs BookAnimePlay, which hides the prev and next buttons, plays a page turn and then
 * builds the next page. Each page sets the handlers it offers, and a button shows only when its
 * handler is set; back runs CloseScreen, which calls the end callback and destroys the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;

public class MajinDetails_Screen : UIBase
{
    /// <summary>
    /// The parent under which every page view is created.
    /// </summary>
    public GameObject RootUI;
    public Camera CameraUI;
    /// <summary>
    /// Drives the page-turn clips; BookAnimePlay and ChangeView wait until it stops playing.
    /// </summary>
    public Animation AnimationBook;

    /// <summary>
    /// Set by the first screen's Awake and cleared by Close; while it refers to a live screen, a
    /// newly created one destroys itself.
    /// </summary>
    public static MajinDetails_Screen SharedInstance;

    /// <summary>
    /// Only the DemonData Init sets this, and the parts page offers prev only when it is set.
    /// </summary>
    DemonData m_demon;
    System.Action m_didEnd;
    System.Action m_didTapBack;
    System.Action m_didTapPrev;
    System.Action m_didTapNext;
    
    /// 魔人図鑑
    public static void Open(DemonData demon, System.Action didEnd = null)
    {
        ReqLibrary(isError =>
        {
            // On a failed request nothing is shown and didEnd is never called.
            if (isError) return;

            // The connecting icon stays up until the prefab has been loaded, instantiated and
            // initialised.
            NetworkManager.DisplayConnectingIcon = true;
            ResourcesManager.LoadAsync("MajinDetails/MajinDetails_Screen", (asset) =>
                                                                           {
                                                                               // Instantiate runs the new screen's Awake before
                                                                               // Init is called on it.
                                                                               GameObject instance = Object.Instantiate(asset) as GameObject;
                                                                               instance.GetComponent<MajinDetails_Screen>().Init(demon, didEnd);
                                                                               NetworkManager.DisplayConnectingIcon = false;
                                                                           });
        });
    }

    public static void Open(DemonPartsData data, System.Action didEnd = null)
    {
        ReqLibrary(isError =>
        {
            if (isError) return;

            NetworkManager.DisplayConnectingIcon = true;
            ResourcesManager.LoadAsync("MajinDetails/MajinDetails_Screen", (asset) =>
                                                                           {
                                                                               GameObject instance = Object.Instantiate(asset) as GameObject;
                                                                               instance.GetComponent<MajinDetails_Screen>().Init(data, didEnd);
                                                                               NetworkManager.DisplayConnectingIcon = false;
                                                                           });
        });
    }

    /// <summary>
    /// Opens straight to the family page, without the library request.
    /// </summary>
    public static void OpenMajinPage(Family family, System.Action didEnd = null)
    {
        NetworkManager.DisplayConnectingIcon = true;
        ResourcesManager.LoadAsync("MajinDetails/MajinDetails_Screen", (asset) =>
                                                                       {
                                                                           GameObject instance = Object.Instantiate(asset) as GameObject;
                                                                           instance.GetComponent<MajinDetails_Screen>().InitMajinPage(family, didEnd);
                                                                           NetworkManager.DisplayConnectingIcon = false;
                                                                       });
    }

    /// <summary>
    /// The callback receives the request's error flag when the request finishes.
    /// </summary>
    public static void ReqLibrary(System.Action<bool> didEnd = null)
    {
        var req = new ReqLibraryList();
        req.OnFinishEvent += didEnd;
        NetworkManager.ConnectBy(req);
    }

    /// <summary>
    /// This static close destroys the screen without calling m_didEnd, unlike the back button path.
    /// </summary>
    public static void Close()
    {
        if (SharedInstance != null)
        {
            Object.Destroy(SharedInstance.gameObject);
            SharedInstance = null;
        }
    }

    public System.Action DidTapPrevEvent
    {
        get { return m_didTapPrev; }
        // Assigning null hides the prev button, and assigning any handler shows it.
        set
        {
            m_didTapPrev = value;
            GetScript<UIButton>("PGM_prev").gameObject.SetActive(m_didTapPrev != null);
        }
    }

    public System.Action DidTapNextEvent
    {
        get { return m_didTapNext; }
        set
        {
            m_didTapNext = value;
            GetScript<UIButton>("PGM_next").gameObject.SetActive(m_didTapNext != null);
        }
    }
    
    /// <summary>
    /// Creates a model view directly under the screen and limits its camera to rect.
    /// </summary>
    public MajinDetails_ModelView CreateModelView(Majin majin, Rect rect)
    {
        var model = InstantiatePrefab(gameObject, "MajinDetails_ModelView").AddComponent<MajinDetails_ModelView>();
        model.Init(majin);
        model.SetCameraRect(rect);
        return model;
    }

    /// <summary>
    /// Uses the separate render-texture prefab and the DemonData loading coroutine of the model
    /// view.
    /// </summary>
    public MajinDetails_ModelView CreateModelViewRenderTexture(DemonData demon)
    {
        var model = InstantiatePrefab(gameObject, "MajinDetails_ModelView_RenderTexture").AddComponent<MajinDetails_ModelView>();
        model.Init(demon);
        return model;
    }

    void Awake()
    {
        // Only the first screen becomes the shared instance; later copies destroy themselves.
        if (SharedInstance != null)
        {
            Object.Destroy(gameObject);
            return;
        }

        SharedInstance = this;
    }

    /// <summary>
    /// Start runs after the Init call made right after Instantiate, so the buttons get their
    /// handlers after the opening page-turn coroutine has started.
    /// </summary>
    void Start()
    {
        EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
        EventDelegate.Add(GetScript<UIButton>("PGM_prev").onClick, DidTapPrev);
        EventDelegate.Add(GetScript<UIButton>("PGM_next").onClick, DidTapNext);

        // Back always leads to CloseScreen.
        m_didTapBack = () =>
                       {
                           CloseScreen();
                       };
    }

    public void Init(DemonData demon, System.Action didEnd)
    {
        m_demon = demon;
        m_didEnd = didEnd;

        // The first page is built only after the opening page turn has finished.
        StartCoroutine(BookAnimePlay("book_mekuri_in"
            , () => UpdateView_Page01()));
    }

    /// <summary>
    /// m_demon stays unset, so the parts page built here never sets a prev handler and the button
    /// stays hidden.
    /// </summary>
    public void Init(DemonPartsData data, System.Action didEnd)
    {
        m_didEnd = didEnd;

        StartCoroutine(BookAnimePlay("book_mekuri_in"
            , () => UpdateView_PageParts(data)));
    }
    
    public void InitMajinPage(Family family, System.Action didEnd)
    {
        m_didEnd = didEnd;

        StartCoroutine(BookAnimePlay("book_mekuri_in", () =>
        {
            var obj = UpdateView(RootUI, "MajinDetails_View_PageMajin", AnimeType.NONE);
            obj.GetComponent<MajinDetails_View_PageMajin>().Init(family, null);
        }));
    }

    public void UpdateView_Page01()
    {
        var obj = UpdateView(RootUI, "MajinDetails_View_Page01", AnimeType.NONE);
        obj.GetComponent<MajinDetails_View_Page01>().Init(m_demon);

        // Trace: opening with a DemonData turns the page and shows Page01 with only next. Next
        // turns the page and shows PageMajin with only prev, and prev turns back and rebuilds
        // Page01.
        DidTapNextEvent = () =>
                          {
                              UpdateView_PageMajin();
                          };
    }

    public void UpdateView_PageMajin()
    {
        var obj = UpdateView(RootUI, "MajinDetails_View_PageMajin", AnimeType.NONE);
        obj.GetComponent<MajinDetails_View_PageMajin>().Init(m_demon);
        
        // Only prev is assigned here, so the next button hidden by the page turn stays hidden on
        // this page.
        DidTapPrevEvent = () =>
                          {
                              UpdateView_Page01();
                          };
    }

    public void UpdateView_PageParts(DemonPartsData data)
    {
        var obj = UpdateView(RootUI, "MajinDetails_View_PageParts", AnimeType.NONE);
        obj.GetComponent<MajinDetails_View_PageParts>().Init(data);
        if (m_demon != null)
        {
            DidTapPrevEvent = () =>
                              {
                                  UpdateView_Page01();
                              };
        }
    }

    /// <summary>
    /// Clears the current page, plays the forward turn and then runs didEnd, which must build
    /// whatever page follows.
    /// </summary>
    public void UpdateView_NextPage(System.Action didEnd = null)
    {
        if (CurrentView != null)
            GameObject.Destroy(CurrentView);

        StartCoroutine(BookAnimePlay("book_mekuri_in", () =>
                                                       {
                                                           if (didEnd != null) didEnd();
                                                       }));
    }
    
    /// <summary>
    /// Does the same as BookAnimePlay with the forward clip, but leaves the prev and next buttons
    /// as they are.
    /// </summary>
    System.Collections.IEnumerator ChangeView(System.Action didEnd = null)
    {
        if ( CurrentView != null )
           GameObject.Destroy( CurrentView );

        AnimationBook.Play("book_mekuri_in");
        while (AnimationBook.isPlaying)
        {
            yield return null;
        }
        
        if (didEnd != null) didEnd();
    }

    void DidTapPrev()
    {
        // The current page is destroyed first, then the backward turn plays, and only after it
        // ends is the stored handler run to build the new page.
        if (CurrentView != null)
            GameObject.Destroy(CurrentView);

        StartCoroutine(BookAnimePlay("book_mekuri_out", () =>
                                                        {
                                                            if (m_didTapPrev != null) m_didTapPrev();
                                                        }));
    }

    void DidTapNext()
    {
        if (CurrentView != null)
            GameObject.Destroy(CurrentView);

        // Uses the forward clip; otherwise the same order as DidTapPrev.
        StartCoroutine(BookAnimePlay("book_mekuri_in", () =>
                                                       {
                                                           if (m_didTapNext != null) m_didTapNext();
                                                       }));
    }
    
    void DidTapBack()
    {
        Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );

        if (m_didTapBack != null) m_didTapBack();
    }

    System.Collections.IEnumerator BookAnimePlay(string animeName, System.Action didEnd = null)
    {
        // Both buttons stay hidden for the whole turn; afterwards the page builder shows only
        // those whose handlers it assigns.
        GetScript<UIButton>("PGM_prev").gameObject.SetActive(false);
        GetScript<UIButton>("PGM_next").gameObject.SetActive(false);

        AnimationBook.Play(animeName);
        // Polls once per frame until the Animation component reports that no clip is playing.
        while (AnimationBook.isPlaying)
        {
            yield return null;
        }
        if (didEnd != null) didEnd();
    }

    void CloseScreen()
    {
        // The end callback runs before the screen is destroyed.
        if (m_didEnd != null) m_didEnd();
        Object.Destroy(gameObject);
    }
}
