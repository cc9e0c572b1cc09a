/*
 * Scene entry for the sell screen. It builds its top screen, fades in with no fade effect, and
 * plays the looping background music at half volume.
 */
using UnityEngine;

public class MajinSell_Scene : SceneBase {

	#region OverrideFunctions
	public override void Init( System.Collections.Hashtable option = null )
	{
		UpdateScreen_Top();
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);

		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);
	}
	#endregion

	#region PublicFunctions
	public static void UpdateScreen_Top()
	{
		GameObject	screen	= SceneBase.SharedInstance.UpdateScreen("MajinSell_Screen_Top");
		screen.GetComponent<MajinSell_Screen_Top>().Init();
	}
	#endregion
}
