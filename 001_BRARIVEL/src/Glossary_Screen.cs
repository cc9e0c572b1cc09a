/*
 * Opens the glossary as a singleton screen. Init hides the weapon screen and one home UI camera,
 * then instantiates the Glossary_View prefab under UIRoot and gives it DidTapBack as its close
 * callback. When the view finishes, DidTapBack destroys both objects, restores the weapon screen
 * and every home camera, and opens the dictionary popup. Glossary_View reaches the BookComponent
 * and SwipeController through SharedInstance.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

public class Glossary_Screen : UIBase
{
    public static Glossary_Screen SharedInstance;
    
    private GameObject m_glossaryView;
    
    private static System.Action m_EndTransition;

    public BookComponent BookComponent
    {
        get{
            if (SharedInstance == null)
            {
                return null;
            }
            return SharedInstance.gameObject.GetComponent<BookComponent>();
        }
    }

    public SwipeController SwipeController
    {
        get
        {
            if (SharedInstance == null)
            {
                return null;
            }
            return SharedInstance.gameObject.GetComponent<SwipeController>();
        }
    }
    
    /// <summary>
    /// Glossary_Screenのシングルトン処理
    /// </summary>
    void Awake()
    {
        if (SharedInstance != null)
        {
            // A second screen destroys itself so SharedInstance stays the first one. Unity's ==
            // treats a destroyed instance as null, so a screen created after DidTapBack destroyed
            // the previous one registers again.
            Destroy(gameObject);
            return;
        }
        SharedInstance = this;
    }

    public void Init()
    {
        if (Weapon_Screen.SharedInstance != null)
        {
            Weapon_Screen.SharedInstance.gameObject.SetActive(false);
        }

        if (Home_Screen.SharedInstance != null)
        {
            // GetComponentInChildren without includeInactive finds only an active camera, and only
            // that one is switched off.
            UICamera camera = Home_Screen.SharedInstance.transform.parent.gameObject.GetComponentInChildren<UICamera>();
            camera.gameObject.SetActive(false);
        }

        m_glossaryView = InstantiatePrefab (gameObject.transform.Find("UIRoot").gameObject, "Glossary_View");
        m_glossaryView.GetComponent<Glossary_View>().Init(DidTapBack);
    }

    private void DidTapBack()
    {
        if(m_glossaryView != null)
        {
            Destroy(m_glossaryView);
        }
        Destroy(gameObject);
        
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
        if (Weapon_Screen.SharedInstance != null)
        {
            Weapon_Screen.SharedInstance.gameObject.SetActive(true);
        }

        if (Home_Screen.SharedInstance != null)
        {
            // includeInactive is true because the camera switched off in Init is now inactive and
            // would otherwise be missed.
            var cameras = Home_Screen.SharedInstance.transform.parent.gameObject.GetComponentsInChildren<UICamera>(true);
            for (var i = 0; i < cameras.Length; i++)
            {
                cameras[i].gameObject.SetActive(true);
            }
        }
        var dic = PopupManager.Create<PopupDictionary>("PopupDictionary");
        dic.Init(() => {});
    }
}
