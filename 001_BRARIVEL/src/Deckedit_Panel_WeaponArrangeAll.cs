/*
 * Shows a 40-cell weapon placement grid where the player can inspect attack ranges and commit
 * placements. Init builds the cells through UpdateList and wires the OK and close buttons, so it
 * must run before the panel is used. Tapping a cell that holds a weapon clears every highlight and
 * makes each in-range cell blink red in a loop; cells are looked up by grid number in child order.
 * OK writes each cell's node into its weapon's position. Close asks for confirmation through a
 * yes/no popup only when IsChange finds a moved weapon. Both paths destroy the panel.
 */
using UnityEngine;
using System;

public class Deckedit_Panel_WeaponArrangeAll : UIBase
{
	// singleton
	public static Deckedit_Panel_WeaponArrangeAll SharedInstance;

	// 編成中の武器
	PlayerWeapons m_weapon;

	// 武器info
	Deckedit_Menu_WeaponInfo m_weaponInfo;

	// アイコン
	Deckedit_ListItem_WeaponArrangeIcon m_weaponIcon;

	void Awake() {

		// singleton
		if(SharedInstance != null) {
			// A second panel destroys itself, so the first one stays the shared instance.
			Destroy(gameObject);
			return;
		}
		SharedInstance = this;
	}

	public void Init()
	{
		// リスト生成
		UpdateList();

		// ok btn
		EventDelegate.Add(GetScript<UIButton>("Btn_ok").onClick, DidTapOk);
		EventDelegate.Add(GetScript<UIButton>("Btn_close").onClick, DidTapBack);
	}

	public void UpdateList() {

		// Clears cells left from an earlier call so that repeated updates do not stack duplicate
		// cells.
		RemoveItems<Deckedit_ListItem_WeaponArrangeAll>();

		for(int i = 0; i < 40; i++) {

			// Cells are created in index order 0 to 39, which AttackRangeOpen relies on when it
			// uses a grid number as an array index.
			Deckedit_ListItem_WeaponArrangeAll item = InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Deckedit_ListItem_WeaponArrangeAll")
				.GetComponent<Deckedit_ListItem_WeaponArrangeAll>();

			// init
			item.Init(i, (Deckedit_ListItem_WeaponArrangeAll obj) => {
                
                // 未配置
                if(obj.Weapon == null) {
                    // Tapping an empty cell leaves any current highlight as it is.
                    return;
                }

                // 攻撃範囲を消去
                AttackRangeClose();

                // 攻撃範囲を表示
                AttackRangeOpen(obj.Weapon, obj.GridX, obj.GridY);
            });

            // weapon
			item.Weapon = GetPlayerWeaponsFromIndex(i);
		}

        // リスト更新を反映する
        GetScript<UIGrid>("Grid").repositionNow = true;
	}

    public void AttackRangeClose() {

        // Passing true includes inactive cells, so hidden cells are reset as well.
        foreach(Deckedit_ListItem_WeaponArrangeAll item in GetComponentsInChildren<Deckedit_ListItem_WeaponArrangeAll>(true)) {

            // tween
            if(item.GetComponent<TweenColor>() != null) {
                item.GetComponent<TweenColor>().enabled = false;
            }

            // 色戻し
            item.SetColor(item.DefaultColor);
        }
    }

    public void AttackRangeOpen(PlayerWeapons weapon, int gridX, int gridY) {

        // 戻す
        AttackRangeClose();

        // holder取ってくる
        Deckedit_ListItem_WeaponArrangeAll[] array = GetComponentsInChildren<Deckedit_ListItem_WeaponArrangeAll>(true);

        // 範囲計算する
        SNodePos pos       = new SNodePos(gridX, gridY);

        // Each range entry is an offset added to the tapped cell; a result that lands at column -1
        // or at Battle.cGridColumnNum falls outside the grid and is dropped.
        foreach(SNodePos rate in Attack.GetAttackData(weapon.AttackID).Range) {

            // 範囲
            SNodePos attack = rate + pos;

            // 範囲が外の場合はスキップ
            if(attack.column >= Battle.cGridColumnNum || attack.column < 0 || attack.row >= Battle.cGridRowNum || attack.row < 0) {
                continue;
            }

            // インデックス計算
            int index = attack.Num;

            // 上と同じ
            if(index < 0 || index >= array.Length) {
                continue;
            }

            // 点滅
            Deckedit_ListItem_WeaponArrangeAll item = array[index];

            // tweencolor
            if(item.GetComponent<TweenColor>() == null) {
                item.gameObject.AddComponent<TweenColor>();
            }

            // 点滅色を設定
            TweenColor tween = TweenColor.Begin(item.gameObject, 1.0f, new Color(1.0f, 0.0f, 0.0f, 0.5f));
            // Loop restarts the one-second fade to translucent red, which makes the cell blink
            // until AttackRangeClose disables the tween.
            tween.style = UITweener.Style.Loop;
        }

    }

    public void CreateInfo(PlayerWeapons weapon) {

        // 生成
        if(m_weaponInfo == null) {
            // The info menu is created once and reused, so later calls only refresh its content.
            m_weaponInfo = InstantiatePrefab(this.gameObject, "Deckedit_Menu_WeaponInfo").GetComponent<Deckedit_Menu_WeaponInfo>();
        }

        // 情報更新
        m_weaponInfo.UpdateInfo(weapon);
    }

    public void CreateIcon(Deckedit_ListItem_WeaponArrange item) {

        if(m_weaponIcon != null) {
            // Keeps at most one icon alive at a time.
            Destroy(m_weaponIcon.gameObject);
        }

        // 生成
        m_weaponIcon = InstantiatePrefab(item.gameObject, "Deckedit_ListItem_WeaponArrangeIcon").GetComponent<Deckedit_ListItem_WeaponArrangeIcon>();

        // 情報更新
        m_weaponIcon.Init(m_weapon, item, null);
    }

    

    PlayerWeapons GetPlayerWeaponsFromIndex(int index) {

        foreach(DeckeditUnitData deckMonster in Deckedit_Screen_Edit.DeckList) {

            // ない
            if(deckMonster == null) {
                continue;
            }

            // 武器持ち
            if(deckMonster.IsWeaponData) {
                continue;
            }
        }

        return null;
    }

    bool IsChange() {

        foreach(Deckedit_ListItem_WeaponArrangeAll item in GetComponentsInChildren<Deckedit_ListItem_WeaponArrangeAll>(true)) {

            // 武器なし
            if(item.Weapon == null) {
                continue;
            }

            // 同じなのでスキップ
            if(item.Weapon.Position.Num == item.Node.Num) {
                continue;
            }

            // 変更あり
            return true;
        }

        return false;
    }

    void DidTapOk() {

        // Only cells holding a weapon are written; empty cells change nothing.
        foreach(Deckedit_ListItem_WeaponArrangeAll item in GetComponentsInChildren<Deckedit_ListItem_WeaponArrangeAll>(true)) {

            // 武器なし
            if(item.Weapon == null) {
                continue;
            }

            // 更新する
            item.Weapon.Position = item.Node;
        }

        // 親に反映して終わり
        Destroy(gameObject);
    }

    void DidTapBack() {

        // 変更あり
        if(IsChange()) {

            // popup
            PopupYN popup = PopupManager.Create<PopupYN>("PopupYN");

            // init
            popup.Init(Localization.Get("DECKEDIT_BACK_CONFIRM_WEAPON"), () => {
                
                // 親に反映せずに終わり
                Destroy(gameObject);
            }, () => {

                // 何も無し

            }, false);

        }else{

            // 親に反映せずに終わり
            Destroy(gameObject);
        }
    }
}
