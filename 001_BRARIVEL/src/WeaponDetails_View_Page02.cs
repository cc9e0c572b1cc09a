/*
 * Second page of the weapon detail. Init shows the weapon's name, image and description, connects
 * the back and close buttons, and builds one icon for each entry of the weapon's development tree
 * node, disabling the icons of undeveloped entries. Tapping an icon redraws the page with that
 * node's weapon data through UpdateData. The DevelopTree prefab is loaded only when no shared
 * instance exists, and this page destroys it on teardown only if this page created it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponDetails_View_Page02 : UIBase
{
  private GameObject m_developTree;
  private Action m_didTapClose;

  public void Init(BRARIVEL.WeaponData w, Action didTapClose, bool page2Flag = true)
  {
    this.UpdateData(w);
    BookComponent bookComponent = WeaponDictionaly_Screen.SharedInstance.BookComponent;
    if (bookComponent != null)
    {
      bookComponent.buttonArrowLeft = this.GetScript<UIButton>("Btn_back_once");
      bookComponent.SetOnClickLeft();
    }
    EventDelegate.Set(this.GetScript<UIButton>("Btn_back_eject").onClick, new EventDelegate.Callback(this.DidTapClose));
    this.m_didTapClose = didTapClose;
    this.GetScript<UIButton>("Btn_back_once").gameObject.SetActive(page2Flag);
    // The next line dereferences SharedInstance, so the loaded prefab has to register itself when
    // it is instantiated.
    if (DevelopTree.SharedInstance == null)
      this.m_developTree = UnityEngine.Object.Instantiate(Resources.Load("Weapon/Develop/DevelopTree")) as GameObject;
    DevelopTree.SharedInstance.Init();
    DevelopTreeNode developTreeNode = DevelopTree.SharedInstance.GetDevelopTreeNode(w.CN);
    using (List<WeaponDevelopTreeData>.Enumerator enumerator = developTreeNode.treeDataList.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        WeaponDevelopTreeData current = enumerator.Current;
        GameObject gameObject = this.InstantiatePrefab(this.GetScript<UIGrid>("Grid__wepon_develop_icon").gameObject, "wepon_develop_icon");
        gameObject.GetComponent<DevelopNode>().Init(current, new Action<DevelopNode>(this.DidTapNode));
        gameObject.GetComponent<DevelopNode>().SetNodeForDetail();
        if (!current.IsDeveloped)
        {
          // Both the UIButton and its BoxCollider are disabled, so undeveloped nodes neither react
          // visually nor receive taps.
          gameObject.GetComponent<UIBase>().GetScript<UIButton>("button").enabled = false;
          gameObject.GetComponent<UIBase>().GetScript<BoxCollider>("button").enabled = false;
        }
      }
    }
    // Connector lines start at line_01, so a tree of 3 entries turns on line_01 and line_02, one
    // fewer than the icons.
    for (int index = 1; index < developTreeNode.treeDataList.Count; ++index)
      this.GetScript<Transform>("line_set/line_0" + index).gameObject.SetActive(true);
  }

  private void DidTapNode(DevelopNode node)
  {
    this.UpdateData(node.conditionData);
  }

  private void UpdateData(BRARIVEL.WeaponData w)
  {
    this.GetScript<UILabel>("Lab_Name_Yomi").text = w.Furigana;
    this.GetScript<UILabel>("status_set/Lab_Name").text = w.Name;
    this.GetScript<UILabel>("label_set2/Lab_Name").text = w.Name;
    this.GetScript<UILabel>("Lab_Lv/Lab_score").text = string.Empty;
    this.GetScript<UILabel>("Lab_Lv").text = w.LevelText;
    TextureGetter.GetWeaponsTextureKari(w, this.GetScript<UITexture>("HeikiImage"), true);
    this.GetScript<UILabel>("Lab_wepontxt").text = w.Detail;
    // The level text goes into Lab_Lv itself and the level sprite is blanked, whereas page one
    // fills both.
    this.GetScript<UISprite>("PGM_weapon_level").spriteName = string.Empty;
  }

  protected override void OnDestroy()
  {
    if (this.m_developTree != null)
    {
      UnityEngine.Object.Destroy(this.m_developTree);
      this.m_developTree = null;
    }
    base.OnDestroy();
  }

  private void DidTapClose()
  {
    Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0.0f);
    Action action = this.m_didTapClose;
    if (action != null)
      action();
    this.gameObject.SetActive(false);
  }
}
