/*
 * Shows the sortie texture under the UI root and fades in. After movie_time seconds it clears the
 * Kairoku and co-op flags, moves the mission to script loading and removes the texture.
 */
using UnityEngine;

public class Sortie_Screen : UIBase {
	private GameObject tex;
	private float time = 0f;

	public float movie_time = 5f;

    public Sortie_Screen () : base()
    {
    }


			private void Start ()
	{
		this.tex = this.InstantiatePrefab (this.GetScript<Transform> ("UIRoot").gameObject, "adv_back_texture");
		this.tex.GetComponent<UITexture> ().mainTexture = TextureGetter.GetSortieTexture ();
		MonoSingleton<FadeManager>.instance.FadeIn (EFadeType.eFADE_NONE);
	}

	private void Update ()
	{
		// time keeps growing after the trigger. Setting tex to null below is what stops the block
		// from running again on later frames.
		time += Time.deltaTime;

		// 国連のロゴ動画がデッドロックのタイミング次第で、2回流れてしまい、クリア画像が表示されていない問題対応
		if (time > movie_time && tex != null) {
			GameStateManager.IsKairoku         = false;
			GameStateManager.IsCoopPlay        = false; // 自動で出撃の場合もこの処理が走るので共闘フラグをオフ
            GameStateManager.Mission.State     = MissionInfo.EState.eLoadScript;
			Destroy (tex);
			tex = null;
		}
	}
}
