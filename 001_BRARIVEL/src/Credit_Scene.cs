/*
 * Replaces the screen with the credit setup view and calls its Init on Start, then calls FadeIn
 * with eFADE_NONE.
 */
using UnityEngine;

public class Credit_Scene : SceneBase{

	// Use this for initialization
	void Start () {
        UpdateScreen_Top();
        MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
    }

    public static void UpdateScreen_Top()
    {
        GameObject setup = SharedInstance.UpdateScreen("Setup_Credit");
        setup.GetComponent<Setup_Credit>().Init();
    }

}
