/*
 * Drives the HUD on the mission map. Init must run first: it stores the main view controller,
 * wires the back, info and attack buttons, and builds the booty list from a prefab. Back and info
 * pause the main controller while their popup is open and unpause it when the popup is declined or
 * closed; confirming the back popup calls OnExit instead. The attack button only flips between the
 * Go and Wait states, which callers read through IsAttackButtonGo. IsEnableButton gates all three
 * click handlers, and the navigation window is created on first use and then reused.
 */
using UnityEngine;
using System;

namespace SpecialMission.Map
{
    // ミッションマップのHUD制御クラス
    public class HUDViewController : UIBase
    {
        // ---------------------------------------------------
        // public

        public Action OnExit { get; set; }

        /// <summary>
        /// Checked at the top of each click handler. While it is false, taps on back, info and
        /// attack do nothing at all, with no sound and no popup. Init sets it to true.
        /// </summary>
        public bool IsEnableButton { get; set; }


        /// <summary>
        /// True only while buttonState is Go. Each accepted attack tap toggles it.
        /// </summary>
        public bool IsAttackButtonGo
        {
            get { return this.buttonState == ButtonState.Go; }
        }


        /// <summary>
        /// Must be called before any click, because OnClickBack and OnClickInfo dereference mainVC.
        /// The mission info panel is set up only when both Manager.Quest and the "mission_info"
        /// script exist.
        /// </summary>
        public void Init(MainViewController _main)
        {
            this.mainVC = _main;
            this.IsEnableButton = true;

            if (Manager.Quest != null)
            {
                var script = this.GetScript<CoopMissionInfo>("mission_info");
                if (script != null)
                {
                    script.Init(Manager.Quest.CN);
                }
            }

            // 戻る
            var btn = this.GetScript<UIButton>("btn_back");
            EventDelegate.Add(btn.onClick, new EventDelegate.Callback(this.OnClickBack));

            // おあそび内容（情報）
            var info = this.GetScript<UIButton>("btn_condition");
            EventDelegate.Add(info.onClick, new EventDelegate.Callback(this.OnClickInfo));

            // 進む/戦う
            var attack = this.GetScript<UIButton>("btn_wait");
            EventDelegate.Add(attack.onClick, new EventDelegate.Callback(this.OnClickAttack));

            // Starting in Go also writes the button label through SetAttackButtonState.
            this.SetAttackButtonState(ButtonState.Go);

            // 獲得品
            this.MakeBootyList();
            // If MakeBootyList found no prefab or no BootyList component, bootyList stays null and
            // this call returns at once, so the HUD simply has no booty display.
            this.UpdateBootyList();
        }


        // ナビゲーションの表示
        public void OpenNavigation(string text)
        {
            // The window is instantiated only on the first call. Later calls just replace the text
            // of the centre label, so repeated messages share one window.
            if (this.goNavi == null)
            {
                this.goNavi = this.InstantiatePrefab(this.gameObject, "navi_window");
            }

            if (this.goNavi != null)
            {
                var ui = this.goNavi.GetComponentIfNeedAdd<UIBase>();
                if (ui != null)
                {
                    var lb = ui.GetScript<UILabel>("Lab_txt_center");
                    if (lb != null)
                    {
                        lb.text = text;
                    }
                }
            }
        }


        // ナビゲーションの非表示
        public void CloseNavigation()
        {
            if (this.goNavi != null)
            {
                Destroy(this.goNavi);
            }
        }


        // 戦うボタン状態の切り替え
        public void SetAttackButtonState(ButtonState state)
        {
            // The state is stored before the label lookup, so it changes even when "Label_wait" is
            // missing. Go selects the "SPECIALMISSION_BUTTON_WAIT" text and Wait selects
            // "SPECIALMISSION_BUTTON_GO".
            this.buttonState = state;

            var label = this.GetScript<UILabel>("Label_wait");
            if (label != null)
            {
                label.text = Localization.Get(state == ButtonState.Go ? "SPECIALMISSION_BUTTON_WAIT" : "SPECIALMISSION_BUTTON_GO");
            }
        }


        // 戦うボタンの活性状態
        public void SetAttackButtonEnable(bool flag)
        {
            // Changes only the button's enabled state; buttonState and IsEnableButton are left as
            // they are.
            var button  = this.GetScript<UIButton>("btn_wait");
            if (button != null)
            {
                button.isEnabled = flag;
            }
        }


        // 獲得品リストの更新
        public void UpdateBootyList()
        {
            // Needs both the built list and a cached QUEST response with SUSPEND data. If either
            // is missing, the list keeps its current contents.
            if (this.bootyList == null)
            {
                return;
            }

            var container = (BRARIVEL.Net.NetworkManager.ResponseCache != null && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST != null) ?
                             BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.SUSPEND : null;
            if (container == null)
            {
                return;
            }

            this.bootyList.UpdateList(container.GET_CONTAINER);
        }


        // ---------------------------------------------------
        // private

        public enum ButtonState
        {
            Go,         // 進む
            Wait        // 戦う
        }

        private GameObject goNavi;
        private MainViewController mainVC;
        private ButtonState buttonState;

        private BootyList bootyList;


        // イベント：戻る
        private void OnClickBack()
        {
            if (this.IsEnableButton == false)
            {
                return;
            }

            // The map is paused before the confirmation opens. The No callback unpauses it, while
            // Yes leaves it paused and hands control to OnExit, if one is set.
            this.mainVC.IsPause = true;

            Sound_Manager.SE.PlaySE(ESEKind.eENTER);

            // 撤退確認
            PopupYN popup = PopupManager.Create<PopupYN>("PopupYN");
            popup.Init(Localization.Get("SPECIALMISSION_ABORT"),
                () =>
                {
                    if (this.OnExit != null)
                    {
                        this.OnExit();
                    }
                },
                () =>
                {
                    this.mainVC.IsPause = false;
                },
                false);
        }


        // イベント：おあそび内容
        private void OnClickInfo()
        {
            if (this.IsEnableButton == false)
            {
                return;
            }

            Sound_Manager.SE.PlaySE(ESEKind.eENTER);

            // Without MissionInfo the tap still plays the enter sound, but it opens nothing and
            // does not pause the map.
            if (Manager.MissionInfo != null)
            {
                this.mainVC.IsPause = true;
                PopupManager.Create<PopupEventMission>("PopupEventMission").Init(
                    Manager.MissionInfo,
                    () =>
                    {
                        this.mainVC.IsPause = false;
                    });
            }
        }


        // イベント：進む/戦う
        private void OnClickAttack()
        {
            if (this.IsEnableButton == false)
            {
                return;
            }

            Sound_Manager.SE.PlaySE(ESEKind.eENTER);

            // ボタン状態の切り替え
            this.SetAttackButtonState(this.buttonState == ButtonState.Go ? ButtonState.Wait : ButtonState.Go);
        }


        // 獲得品リストの作成
        private void MakeBootyList()
        {
            // A missing prefab or a failed instantiation both leave bootyList null, which
            // UpdateBootyList treats as nothing to update.
            var prefab = this.GetPrefab("00_booty_List") as GameObject;
            if (prefab == null)
            {
                return;
            }

            var go = HUDViewController.InstantiatePrefab(this.gameObject, prefab);
            if (go == null)
            {
                return;
            }

            this.bootyList = go.GetComponent<BootyList>();
        }
    }
}
