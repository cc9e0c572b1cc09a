/*
 * Shows a tutorial tip image loaded from an asset bundle and plays its in and out animations with
 * an optional end callback. It also tracks whether the tip is waiting for a tap.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアルティップス表示クラス
/// </summary>
public class TutorialTipsImage : UIBase
{
    bool bTapWait;

	public bool IsTapWait
	{
		get { return bTapWait; }
		set
		{
			// The collider is enabled only while waiting, so taps reach OnClick only then.
			bTapWait = value;
            // BoxColliderの有効・無効を切り替え。
            GetComponent<BoxCollider>().enabled = bTapWait;
		}
	}

	public void UpdateImage( string name )
	{
		AssetBundleManager.GetAsset( "Tutorial/" + name, ( asset, isError ) =>
		{
            // Unity's overloaded == is true once this component has been destroyed, so a load that
            // finishes late is ignored.
            if( this == null ) {
                return;
            }   // if

			if( isError ) {
				return;
			}

			var uiTexture = ( asset as GameObject ).GetComponent<UITexture>();

			GetScript<UITexture>( "Texture" ).mainTexture = uiTexture.mainTexture;
		}, true );
	}

	public void AnimeIn( System.Action didEnd = null )
	{
		StartCoroutine( AnimePlay( "tutorial_in", didEnd ) );
	}

	public void AnimeOut( System.Action didEnd = null )
	{
		StartCoroutine( AnimePlay( "tutorial_out", didEnd ) );
	}

	private void Awake()
	{
		IsTapWait = false;
	}

	IEnumerator AnimePlay( string name, System.Action didEnd = null )
	{
		// アニメーション再生
		GetScript<Animation>( "anime" ).Play(name);
		// Polled once per frame until the clip stops; didEnd then runs.
		while( GetScript<Animation>( "anime" ).isPlaying ) {
			yield return null;
		}   // while

		if( didEnd != null ) {
			didEnd();
		}   // if
	}

	private void OnClick()
	{
		// Clears the flag only; the BoxCollider's enabled state is left as it is.
		bTapWait = false;
	}
}
