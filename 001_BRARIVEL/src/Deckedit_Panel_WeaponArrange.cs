/*
 * A singleton panel that builds a 40-cell weapon grid, highlights attack ranges on it and destroys
 * itself from its OK or close button. When a tapped cell is enabled, its callback refreshes all
 * cells, disables the tapped one and calls CreateIcon for it. The callback reports the tutorial
 * point on every tap.
 */
using UnityEngine;

public class Deckedit_Panel_WeaponArrange : UIBase
{
    public static Deckedit_Panel_WeaponArrange SharedInstance = null;
    private System.Action<SNodePos> m_didTap = null;

	void Awake()
	{
	    // Keeps the first panel; any later copy destroys its own GameObject before registering.
	    if (SharedInstance != null) {
	        Destroy(this.gameObject);
	        return;
	    }
        SharedInstance = this;
	}


	public void Init(BRARIVEL.WeaponData weapon, System.Action<SNodePos> didTap = null)
	{
		for(int i = 0; i < 40; ++i) {
            Deckedit_ListItem_WeaponArrange item = this.InstantiatePrefab(this.GetScript<UIGrid>("Grid").gameObject, "Deckedit_ListItem_WeaponArrange").GetComponent<Deckedit_ListItem_WeaponArrange>();
            item.Init(i, (item2) =>
            {
			    if (item2.IsEnable == true) {
			        UpdateDisp();
				    item2.IsEnable = false;
					CreateIcon(item2);
			    }
                TutorialController.UpdatePoint("DECKEDIT_EDIT_WEAPON_ARRANGE_TAP");
			});
		}
        // Asks the UIGrid to lay out the new cells on its next update.
        this.GetScript<UIGrid>("Grid").repositionNow = true;
        EventDelegate.Add(this.GetScript<UIButton>("Btn_ok").onClick, this.DidTapOk);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_close").onClick, this.DidTapBack);
	}
	public void AttackRangeClose()
	{
		foreach(Deckedit_ListItem_WeaponArrange item in GetComponentsInChildren<Deckedit_ListItem_WeaponArrange>(true)) {
			if( item.GetComponent<TweenColor>() != null ) {
				// The looping tween is stopped first, otherwise it would keep overwriting the
				// colour set below.
				item.GetComponent<TweenColor>().enabled = false;
			}
			item.SetColor(item.DefaultColor);
		}
	}
	public void AttackRangeOpen(PlayerWeapons weapon, int gridX, int gridY)
	{
		AttackRangeClose();
		Deckedit_ListItem_WeaponArrange[] gridList = GetComponentsInChildren<Deckedit_ListItem_WeaponArrange>(true);

		SNodePos basePoint = new SNodePos(gridX, gridY);
		Attack attackData = Attack.GetAttackData(weapon.AttackID);
        
		foreach(SNodePos posCell in attackData.Range) {
			// Range entries are offsets from the chosen cell. Base (5,1) plus offset (-6,0) gives
			// column -1, which is skipped, and points beyond Battle's grid size or the list length
			// are skipped too.
			SNodePos point = posCell+basePoint;
			if( point.column >= Battle.cGridColumnNum || point.column < 0 ) continue;
			if( point.row >= Battle.cGridRowNum || point.row < 0 ) continue;

			int index = point.Num;
			if( index < 0 || gridList.Length <= index ) continue;

			Deckedit_ListItem_WeaponArrange item = gridList[index];
			if( item.GetComponent<TweenColor>() == null ) {
                item.gameObject.AddComponent<TweenColor>();
			}
            // Each cell in range pulses towards half-transparent red over one second, looping
            // until AttackRangeClose.
            TweenColor tweenCol = TweenColor.Begin(item.gameObject, 1.0f, new Color(1.0f, 0.0f, 0.0f, 0.5f));
            tweenCol.style = ( UITweener.Style.Loop );
        }
	}

	public void UpdateDisp()
	{
		// Without the include-inactive flag, only active cells are refreshed.
		foreach(Deckedit_ListItem_WeaponArrange item in transform.GetComponentsInChildren<Deckedit_ListItem_WeaponArrange>()) {
			item.UpdateDisp();
		}
	}

	public void CreateIcon(Deckedit_ListItem_WeaponArrange item)
	{
	}
    private void DidTapOk()
    {
        Destroy(gameObject);
        TutorialController.UpdatePoint("DECKEDIT_EDIT_WEAPON_ARRANGE_OK_TAP");
    }
    private void DidTapBack()
    {
        Destroy(gameObject);
    }
}
