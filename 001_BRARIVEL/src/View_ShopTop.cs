/*
 * Runs the shop's top screen. Start loads the Live2D model and the talk window and wires the
 * Uranai, buy, sell and back buttons; the Live2D character is removed when the object is
 * destroyed. The Uranai button hides the table and back button behind a sub view, whose close
 * callback destroys it and restores them. Setting IsBranchUranai before Start opens that sub view
 * straight away.
 */
using UnityEngine;
using Adv2;

public class View_ShopTop : UIBase
{
    /// <summary>
    /// It is static, so the value outlives this object. Start clears it after use, so each setting
    /// opens the sub view only once.
    /// </summary>
    public static bool IsBranchUranai = false;

    [SerializeField]
    GameObject TableRoot;

    GameObject UranaiModeSubView;

    public View_ShopTop() : base()
    {
    }


    protected override void OnDestroy()
    {
        Live2DCharaManager.Remove();
        base.OnDestroy();
    }


    public void Start()
    {
        Init();

        if(IsBranchUranai)
        {
            this.DidTapUranai();
            IsBranchUranai = false;
        }
    }


    public void Init ()
    {
        Live2DCharaManager.Create();
        Live2DCharaManager.LoadModel("live2d_Model_0022");

        // The talk window is removed by DidTapUranai and re-created with the same message when the
        // sub view closes.
        TalkWindowManager.Create(gameObject);
        TalkWindowManager.UpdateMessage(Localization.Get("CAST_NAME_00000022"), Localization.Get("SHOP_TEXT_00"), ETextWindowType.eTalk);

        EventDelegate.Add(GetScript<UIButton>("Btn_Uranai").onClick, DidTapUranai);
        EventDelegate.Add(GetScript<UIButton>("Btn_Buy").onClick, DidTapBuy);
        EventDelegate.Add(GetScript<UIButton>("Btn_Sell").onClick, DidTapSell);
        EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapBack);

        Sound_Manager.BGM.Play(EBGMKind.eRITUAL, 0.5f, true);
        TutorialController.UpdatePoint("SHOP_TOP");
    }


    private void DidTapUranai()
    {
        this.UranaiModeSubView = this.InstantiatePrefab(Screen_Shop.SharedInstance.gameObject, "Shop_uranai");

        TalkWindowManager.Remove();
        this.TableRoot.SetActive(false);
        this.GetScript<UIButton>("Btn_back").gameObject.SetActive(false);

        this.UranaiModeSubView.GetComponent<ShopUranai>().Init(new EventDelegate.Callback(() => {

            // The close callback destroys the sub view and undoes each change DidTapUranai made:
            // it restores the talk window, the table and the back button.
            GameObject.Destroy(this.UranaiModeSubView);
            this.UranaiModeSubView = null;

            // 会話ウィンドウ復帰
            TalkWindowManager.Create(gameObject);
            TalkWindowManager.UpdateMessage(Localization.Get("CAST_NAME_00000022"), Localization.Get("SHOP_TEXT_00"), ETextWindowType.eTalk);

            this.TableRoot.SetActive(true);
            this.GetScript<UIButton>("Btn_back").gameObject.SetActive(true);
            Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
        }));

        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
    }

    private void DidTapBuy()
    {
        Screen_Shop.SharedInstance.UpdateView_ShopBuy();
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
    }

    private void DidTapSell()
    {
        Screen_Shop.SharedInstance.UpdateView_ShopSell();
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
    }

    private void DidTapBack()
    {
        Scenes.Change(ESceneID.eHOME);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
        // Any voice still playing is stopped before vo_0022_202 starts, so the two do not overlap.
        Sound_Manager.VO.Stop();
        Sound_Manager.VO.Play("vo_0022_202");
    }
}
