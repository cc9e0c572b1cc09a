/*
 * Notice popup whose Init wires the close button; tapping it plays the close sound and destroys
 * the popup.
 */
using System;
using UnityEngine;


public class Popupjihenlock : UIBase {


	public void Init(){
		EventDelegate.Add(GetScript<UIButton>("btn_close").onClick, DidTapOk);

	}

	private void DidTapOk(){
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE);
		UnityEngine.Object.Destroy(gameObject);
	}
}
