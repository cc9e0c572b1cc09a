/*
 * Drives one selectable node of the weapon development tree. Init fills the node's level label,
 * icon texture and level sprite, and sets its lock icon and button from IsDeveloped. UpdateNode
 * later re-enables or disables the node by comparing its costs with the player's inventory and by
 * checking that its prerequisite weapon is already developed. OnClick and EndDevelop both clear
 * the selection on every UIToggle in UIToggle.list and then select this node, so only one node
 * shows as selected at a time. Init must run before the other methods, because they read the data
 * it stores.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using BRARIVEL.Net.Master;

public class DevelopNode : UIBase
{

    /// <summary>
    /// Returns the data given to Init. It is null until Init runs, and UpdateNode and
    /// SetNodeForDetail read it without a null check.
    /// </summary>
    public WeaponDevelopTreeData conditionData { get { return m_conditionData; } }
    private WeaponDevelopTreeData m_conditionData;

    /// <summary>
    /// Set at the end of Init. It may be null, and OnClick calls it with this node only when it is
    /// set.
    /// </summary>
    private Action<DevelopNode> m_didTap;

    public void Init( WeaponDevelopTreeData cData, Action<DevelopNode> didTap = null)
    {
        m_conditionData = cData;

        // 表示するレベル
        GetScript<UILabel>("label_01_lebel").text = cData.LevelText;
        // The icon loads asynchronously through TextureGetter, so the texture appears only when
        // the asset callback fires, possibly after Init has returned.
        TextureGetter.GetWeaponsTextureKari( cData, GetScript<UITexture>("Texture"));

        //ランク表示非表示処理
        for (int i = 1; i <= 5; ++i)
        {
            // Builds the sprite names from the loop index: i = 1 gives "01" and i = 5 gives "05",
            // so the five sprites "01" to "05" are hidden.
            GetScript<UISprite>("0" + i).enabled = false;
        }
        GetScript<UISprite>("01_tijo").enabled = false;
        GetScript<UISprite>("02_hikou").enabled = false;

        bool FlagRelease = false;
        var icon = "icon";
        // Resets the button and the lock icon to a known state before the branch below, so a
        // repeated Init does not carry over the previous data's state.
        GetScript<UIButton>(icon).isEnabled = true;
        GetScript<Transform>("not_open_icon").gameObject.SetActive(true);

        // A developed node hides both the icon sprite and the lock icon but keeps its button
        // enabled. The base sprite is left as it was.
        if (cData.IsDeveloped)
        {
            // 開発済
            GetScript<UISprite>("icon").enabled = false;
            GetScript<Transform>("not_open_icon").gameObject.SetActive(false);
        }
        else if (FlagRelease)
        {
            // 解放済みで未開発
            GetScript<UIButton>(icon).isEnabled = true;
            GetScript<UISprite>("icon").enabled = true;
            GetScript<UISprite>("base").spriteName = "weapon_develop_bg_on";
        }
        else
        {
            // 未開発 & 未解放
            GetScript<UIButton>(icon).isEnabled = false;
            // An undeveloped node disables its button. not_open_icon stays active from the reset
            // above.
            GetScript<UISprite>("base").spriteName = "weapon_develop_bg_off";
        }
        GetScript<UISprite>("PGM_weapon_level").spriteName = cData.AssetLevelName;
        // EventDelegate.Set replaces the existing onClick list, so calling Init again does not
        // stack handlers. Both the icon and the button lead to OnClick.
        EventDelegate.Set(GetScript<UIButton>(icon).onClick, OnClick);
        EventDelegate.Set(GetScript<UIButton>("button").onClick, OnClick);

        m_didTap = didTap;
    }

    //-----------イベントに加えてるのが詳細押した時用
    public void SetNodeForDetail()
    {
        // Developed nodes are left untouched. Other nodes have their toggle and button components
        // switched off entirely, not just greyed, and their background set to off.
        var icon = "icon";
        if (m_conditionData.IsDeveloped == true)
        {
        }
        else
        {
            GetScript<UIToggle>(icon).enabled = false;
            GetScript<UIButton>(icon).enabled = false;
            GetScript<UISprite>("base").spriteName = "weapon_develop_bg_off";
        }
    }
    public void UpdateNode()
    {
        // With no Sephirah cost, the node needs enough scrap iron and yen. With a Sephirah cost,
        // only Sephirah is compared. Example: Sephira 0, Item 10 with ScrapIron 12, Price 500 with
        // Yen 400 gives false because of the yen.
        bool canPush = false;
        if (m_conditionData.SephiraForDevelop <= 0)
        {
            canPush = m_conditionData.ItemForDevelop <= BRARIVELApp.InventoryData.ScrapIron
                      && m_conditionData.PriceForDevelop <= BRARIVELApp.InventoryData.Yen;
        }
        else
        {
            canPush = m_conditionData.SephiraForDevelop <= BRARIVELApp.InventoryData.Sephirah;
        }
        // Looks up this node's CN in the tree's reverse dictionary. A missing key becomes 0, which
        // means there is no prerequisite, and then the cost result alone decides.
        var preCN = DevelopTree.SharedInstance.m_cnRevDictionary.ContainsKey(m_conditionData.CN) ? DevelopTree.SharedInstance.m_cnRevDictionary[m_conditionData.CN] : 0;
        if (preCN == 0)
        {
            // 該当なしなので下記実行
        }
        //所持武器リストが無い場合
        else if (BRARIVELApp.LibraryData.WEAPON == null)
        {
            // The checks below can only lower canPush, never raise it. A node with a prerequisite
            // is blocked while the weapon library is missing.
            canPush = false;
        }
        else
        {
            //選択したものの前にあるものが開発済みかどうか
            var result = Array.Find(BRARIVELApp.LibraryData.WEAPON, w => w.CN == preCN && w.DEVELOPED >= 1);
            if ( result == null)
            {
                canPush = false;
            }
        }

        var icon = "icon";
        // The enabled branch also re-shows the icon sprite. Neither branch touches not_open_icon.
        if (canPush == true)
        {
            GetScript<UIButton>(icon).isEnabled = true;
            GetScript<UISprite>("icon").enabled = true;
            GetScript<UISprite>("base").spriteName = "weapon_develop_bg_on";
        }
        else
        {
            GetScript<UIButton>(icon).isEnabled = false;
            GetScript<UISprite>("base").spriteName = "weapon_develop_bg_off";
        }
    }
    public void EndDevelop()
    {
        // UIToggle.list holds the enabled toggles in the scene, so every one of them is switched
        // off, not just the tree's. A Background_on highlight is hidden only where a DevelopNode
        // sits on the toggle's object.
        foreach (var pjitem in UIToggle.list)
        {
            pjitem.value = false;
            if (pjitem.GetComponent<DevelopNode>() != null)
            {
                pjitem.GetComponent<DevelopNode>().GetScript<UISprite>("Background_on").gameObject.SetActive(false);
            }
        }
        // This node is selected only after the loop has cleared everything. In the reverse order
        // the loop would switch this node off again.
        GetScript<UIToggle>("button").value = true;
        GetScript<UISprite>("Background_on").gameObject.SetActive(true);
    }
    /// <summary>
    /// Sets the "button" toggle and the "icon" toggle to the same value.
    /// </summary>
    public void SetToggleActive(Boolean flag)
    {
        this.GetScript<UIToggle>("button").value = flag;
        this.GetScript<UIToggle>("icon").value = flag;
    }
    public void PlayAnime(EventDelegate eve)
    {
        // ActiveAnimation.Play attaches an ActiveAnimation to the animation's object if it has
        // none. That is why the lookup below normally finds one.
        ActiveAnimation.Play(GetScript<Animation>("not_open_icon"), AnimationOrTween.Direction.Forward);
        ActiveAnimation another = GetScript<Animation>("not_open_icon").gameObject.GetComponent<ActiveAnimation>();
        if (another != null)
        {
            // The final true registers eve as one-shot, so it fires on the next finish and is then
            // removed.
            EventDelegate.Add(another.onFinished, eve, true);
        }
    }

    private void OnClick()
    {
        foreach (var pjitem in UIToggle.list)
        {
            pjitem.value = false;
            if (pjitem.GetComponent<DevelopNode>() != null)
            {
                pjitem.GetComponent<DevelopNode>().GetScript<UISprite>("Background_on").gameObject.SetActive(false);
            }
        }

        // The callback runs while every toggle is still off. This node's toggle and highlight are
        // set after it, so they end up selected whatever the callback changed.
        if (m_didTap != null)
        {
            m_didTap( this);
        }
        GetScript<UIToggle>("button").value = true;
        GetScript<UISprite>("Background_on").gameObject.SetActive(true);
    }
}
