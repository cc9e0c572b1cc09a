/*
 * Runs the deck editing scene, which switches between a top book screen and an edit page and plays
 * a book animation on each switch. Init reads the sortie flag from the options. When the default
 * index is 0, it falls back to the last deck number from the cached deck response. It then fades
 * in and starts the home music. InitCache instead renders the book briefly and refreshes an
 * existing edit screen.
 */
using UnityEngine;
using System.Collections;

public class Deckedit_Scene : SceneBase
{
	public GameObject BookRoot;
	public Animation BookAnimation;

	public static int DefaultDeckIndex = 0;

	public static void GoSortie () {
		Hashtable options = new Hashtable();
		// Init checks only whether this key is present, not its value.
		options["sortie"] = true;
		Scenes.Change(ESceneID.eDECKEDIT, options, false);
	}

	public override void Init( Hashtable option = null ) {

        m_isSortie = false;

		if(option != null && option.ContainsKey("sortie") == true){
			m_isSortie = true;
		}

		// Zero means unset; because the field is static, a nonzero index chosen earlier carries
		// over to later entries into the scene.
		if(DefaultDeckIndex == 0){
			DefaultDeckIndex = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.LAST_DECK_NO;
		}

		// 本の画面
		UpdateScreen_Top(DefaultDeckIndex);

		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		Sound_Manager.BGM.Play(EBGMKind.eHOME, 0.5f, true); 
	}

	public override void InitCache( Hashtable option = null ) {

		// 本を閉じた状態で書く
		StartCoroutine("BookRenderEX");

		// update 
		if(Deckedit_Screen_Edit.SharedInstance != null) {
			Deckedit_Screen_Edit.SharedInstance.UpdateDisp();
		}

		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
		Sound_Manager.BGM.Play(EBGMKind.eHOME, 0.5f, true); 
	}

	/// <summary>
	/// The field is static so that the static UpdateScreen_Top can pass it on to the top screen.
	/// </summary>
	private static bool m_isSortie;

	// 上画面 ( 本 )
	public static void UpdateScreen_Top(int index = 0) {
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Deckedit_Screen_Top");
		screen.GetComponent<Deckedit_Screen_Top>().Init(index, m_isSortie);

		// 本を閉じるアニメ固有
		Get<Deckedit_Scene>().BookAnimePlay("book_close_out");
	}
	
	// 下画面 ( ページ )
	public static void UpdateScreen_Edit(int index) {
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Deckedit_Screen_Edit");
		screen.GetComponent<Deckedit_Screen_Edit>().Init(index);

		// 本を開くアニメ固有
		Get<Deckedit_Scene>().BookAnimePlay("book_open_in");
	}

	public void BookAnimePlay(string name) {

		// 再生
		StartCoroutine("BookAnimePlayEX", name);
	}

	private IEnumerator BookAnimePlayEX(string name) {

		// 本を表示
		BookRoot.SetActive(true);

		// アニメ開始
		BookAnimation.Play(name);

		// アニメ待ち
		while(BookAnimation.isPlaying) {
			// Checks once per frame, so the book is hidden only after the clip ends.
			yield return null;
		}

		// 本を非表示
		BookRoot.SetActive(false);
	}

	
	// 本を出しておく
	private IEnumerator BookRenderEX() {

		// 本を表示
		BookRoot.SetActive(true);
		
		// 一フレ待ち( 2フレ書かないとundoって完全に消える )
		yield return null;

		// 本を非表示
		BookRoot.SetActive(false);
	}
}
