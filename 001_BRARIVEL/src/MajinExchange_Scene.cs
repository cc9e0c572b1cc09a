/*
 * Scene entry for the exchange screen. It builds the top screen, fades in with no fade effect, and
 * plays the looping background music at half volume.
 */
using UnityEngine;

public class MajinExchange_Scene : SceneBase {

	#region OverrideFunctions
	public override void Init( System.Collections.Hashtable option = null )
	{
		UpdateScreen_Top();
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);

		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);
	}
	#endregion

	#region PublicFunctions
	/// <summary>
	/// Static, so other code can rebuild the top screen without a scene reference.
	/// </summary>
	public static void UpdateScreen_Top()
	{
		GameObject	screen	= SceneBase.SharedInstance.UpdateScreen("MajinExchange_Screen_Top");
		screen.GetComponent<MajinExchange_Screen_Top>().Init();
	}
	#endregion
}
