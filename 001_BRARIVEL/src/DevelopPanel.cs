/*
 * Fills the detail panel for one development-tree weapon and forwards the develop and detail
 * button presses. Init writes the name, the three costs, level, stats, icon and radar diagram into
 * labels. It colours each cost red when the inventory cannot cover it, unless the weapon is
 * already developed. EnableDevelop and DisableDevelop switch the develop button between shown,
 * greyed and hidden. Both button handlers do nothing while WeaponDetails_View reports its book as
 * active.
 */
using System;
using BRARIVEL;
using BRARIVEL.Net.Master;

/// <summary>
/// 右側の詳細画面.
/// </summary>
public class DevelopPanel : UIBase
{
    /// <summary>
    /// 詳細の武器情報.
    /// </summary>
    public WeaponData WeaponData { get { return m_weapons; } }

    /// <summary>
    /// Holds the tree data passed to Init, kept as its WeaponData base. The WeaponData property
    /// returns it and is null before Init.
    /// </summary>
    private WeaponData m_weapons;
    /// <summary>
    /// True only when scrap iron, yen and Sephirah each cover their cost. Example: costs 5, 100, 0
    /// against holdings 5, 99, 3 give false because of the yen.
    /// </summary>
    private bool m_conditionOk;

    private Action<DevelopPanel> m_didTap;

    public void Init(WeaponDevelopTreeData cData, Action<DevelopPanel> didTap)
    {
        m_weapons = cData;
        /********武器名*********/
        GetScript<UILabel>("weponname_txt").text = m_weapons.Name;

        //金額
        var price = "conditions_txt";
        //素材
        var mate = "money_txt";
        //錬金石
        var material = "item_txt";

        // PriceForDevelop, ItemForDevelop and SephiraForDevelop go to the labels held in price,
        // mate and material, and the colour checks below use the same pairing.
        GetScript<UILabel>(price).text = cData.PriceForDevelop.ToString();
        GetScript<UILabel>(mate).text = cData.ItemForDevelop.ToString();
        GetScript<UILabel>(material).text = cData.SephiraForDevelop.ToString();
        GetScript<UISprite>("PGM_weapon_level").spriteName = cData.AssetLevelName;

        TextureGetter.GetWeaponsTextureKari( m_weapons, GetScript<UITexture>("Texture"));

        /************LV************/
        GetScript<UILabel>("label_00_level").text = m_weapons.LevelText;


        /*************攻撃力****************/
        int power = m_weapons.Power;
        GetScript<UILabel>("label_02_kou").text =  power.ToString();
        /*************防御力**************/
        int armor = m_weapons.Armor;
        GetScript<UILabel>("label_03_bou").text = armor.ToString();
        /*************体力***********/
        int maxHP = m_weapons.MaxHP;
        GetScript<UILabel>("label_01_tai").text = maxHP.ToString();

        //ダイヤグラム
        GetScript<DiagramGenerater>("Diagram00").ClearParam();
        GetScript<DiagramGenerater>("Diagram00").SetParam(m_weapons.DiagramParam);

        /*************条件付き*************/
        //資金、コア、錬金石が現在持っている数より低かったら
        m_conditionOk = (cData.ItemForDevelop <= BRARIVELApp.InventoryData.ScrapIron
                                   && cData.PriceForDevelop <= BRARIVELApp.InventoryData.Yen
                                   && cData.SephiraForDevelop <= BRARIVELApp.InventoryData.Sephirah );
        // A developed weapon shows every cost in black. Otherwise each label turns red on its own,
        // so Price 300 with Yen 200 reddens only the price label.
        if (cData.IsDeveloped == true)
        {
            GetScript<UILabel>(price).color = UnityEngine.Color.black;
            GetScript<UILabel>(mate).color = UnityEngine.Color.black;
            GetScript<UILabel>(material).color = UnityEngine.Color.black;
        }
        else
        {
            GetScript<UILabel>(price).color = (cData.PriceForDevelop <= BRARIVELApp.InventoryData.Yen) ? UnityEngine.Color.black : UnityEngine.Color.red;
            GetScript<UILabel>(mate).color = (cData.ItemForDevelop <= BRARIVELApp.InventoryData.ScrapIron) ? UnityEngine.Color.black : UnityEngine.Color.red;
            GetScript<UILabel>(material).color = (cData.SephiraForDevelop <= BRARIVELApp.InventoryData.Sephirah) ? UnityEngine.Color.black : UnityEngine.Color.red;
        }
        // EventDelegate.Set replaces any earlier handlers, so calling Init again wires each button
        // exactly once.
        EventDelegate.Set(GetScript<UIButton>("debtnvelop").onClick, DidTapDevelop);
        EventDelegate.Set(GetScript<UIButton>("button_syousai").onClick, DidTapDetail);

        m_didTap = didTap;
    }
    public void EnableDevelop()
    {
        // Makes the button visible and clickable again, undoing either form of DisableDevelop.
        this.GetScript<UIButton>("debtnvelop").gameObject.SetActive(true);
        this.GetScript<UIButton>("debtnvelop").isEnabled = true;
    }
    public void DisableDevelop(Boolean isDevelopEnd)
    {
        // The button is activated first so that passing false can follow an earlier true. With
        // true the button is hidden; with false it stays visible but is not clickable.
        this.GetScript<UIButton>("debtnvelop").gameObject.SetActive(true);
        if (isDevelopEnd)
        {
            this.GetScript<UIButton>("debtnvelop").gameObject.SetActive(false);
        }
        else
        {
            this.GetScript<UIButton>("debtnvelop").isEnabled = false;
        }
    }
    private void DidTapDetail()
    {
        // Both handlers bail out while the detail book is open, so taps on the panel underneath
        // have no effect.
        if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive() == true)
        {
            return;
        }
		// Opens the weapon detail with an empty completion callback.
		WeaponDictionaly_Screen.OpenWeaponDetail( m_weapons, () => {});
    }

    /// <summary>
    /// 開発ボタンが押された際に情報を教えてくれる
    /// </summary>
    private void DidTapDevelop()
    {
        if (WeaponDetails_View.SharedInstance != null && WeaponDetails_View.SharedInstance.GetBookActive() == true)
        {
            return;
        }
        // Passes this panel to the callback given to Init, which can read WeaponData from it.
        if (m_didTap != null)
        {
            m_didTap(this);
        }
    }
    protected override void OnDestroy()
    {
        // No cleanup beyond the base class.
        base.OnDestroy();
    }
}
