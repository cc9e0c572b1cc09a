/*
 * Keeps the first instance as SharedInstance and destroys any later duplicate in Awake. It wires a
 * back button and four navigation buttons, each of which changes scene or opens a weapon view and
 * then removes the talk window.
 */
using UnityEngine;

public class CommonDictionary_View : UIBase
{
	public static CommonDictionary_View SharedInstance;
	void Awake()
	{
		if (SharedInstance != null) {
			Destroy(gameObject);
			return;
		}
		else {
			SharedInstance = this;
		}
	}

	void Update()
	{
		// These handlers are added from Update, which Unity calls every frame while the component
		// is enabled.
		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick,DidTapBack);

		EventDelegate.Add(GetScript<UIButton>("Btn_MyMajin").onClick, () =>
		{
			Scenes.Change(ESceneID.eMAJIN_MYLIST, null, false);
			TalkWindowManager.Remove();
		});
		EventDelegate.Add(GetScript<UIButton>("Btn_MajinDictionary").onClick, () =>
		{
			Scenes.Change(ESceneID.eMAJIN_DICTIONARY, null, false);
			TalkWindowManager.Remove();
		});

		EventDelegate.Add(GetScript<UIButton>("Btn_MyWeapon").onClick, () =>
		{
			Weapon_Scene.GoList();
			TalkWindowManager.Remove();
		});
		EventDelegate.Add(GetScript<UIButton>("Btn_WeaponDictionary").onClick, () =>
		{
			Weapon_Scene.GoDictionary();
			TalkWindowManager.Remove();
		});
	}

	private void DidTapBack()
	{
		// Back does not change scene; it plays the set_01 alpha tween in reverse.
		var tweenAlpha = GetScript<TweenAlpha>("set_01");
		tweenAlpha.PlayReverse();
	}
}
