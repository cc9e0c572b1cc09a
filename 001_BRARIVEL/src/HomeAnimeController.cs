/*
 * Plays the home screen's back-button transitions. ClickBackForTokumu reads the panels' local
 * positions to decide which tweens to reverse or replay and which of the back button's
 * UIPlayAnimation components to enable, then reverses the grand menu animations. ClickBackForJihen
 * only reverses m_anime_set4 and keeps input locked until that tween finishes. Both pass the end
 * of the m_anime_set4 tween to the static OnFinishedBackAnime callback, which runs once and is
 * then cleared. Start takes the launcher set and grand menu manager from the Home_Screen two
 * levels up, so this object has to sit under one.
 */
using UnityEngine;

public class HomeAnimeController : MonoBehaviour
{
	public GameObject m_jihen_tokumu_set;
	public GameObject m_mail_present_set;
	public GameObject m_anime_set1;
	public GameObject m_anime_set2;
	public GameObject m_anime_set3;
	public GameObject m_anime_set4;
	public GameObject m_btn_train1;
	public GameObject m_btn_train2;
	public GameObject m_launcher_set;
	public GameObject m_bgContainer2;
	public GameObject m_clockAnime;
	public GameObject m_btnBack;
	private GrandMenumanager grandMenuManager;
	/// <summary>
	/// One background per TRAIN_TYPE value below MAX; ChangeTrain indexes it by type.
	/// </summary>
	public GameObject[] m_backImg = new GameObject[3];

	public int train_none = 0;
	public int train1 = 1;
	public int train2 = 2;

	/// <summary>
	/// One-shot callback, invoked and then cleared when the m_anime_set4 reverse tween finishes.
	/// </summary>
	public static System.Action OnFinishedBackAnime = null;

	// Use this for initialization
	void Start()
	{
		m_launcher_set	=	transform.parent.gameObject.transform.parent.GetComponent<Home_Screen>().m_launcher_setobj;
		grandMenuManager = transform.parent.gameObject.transform.parent.
								GetComponent<Home_Screen>().m_grandMenuManager;
	}
	
	public void SetTrainAnimeActive( bool flag )
	{
		// Index 0 of the back button's UIPlayAnimation components goes with the train animation,
		// index 1 with the launcher and index 2 with the banner. GetComponents returns them in the
		// order they sit on the GameObject.
		m_btnBack.GetComponents<UIPlayAnimation>()[0].enabled = flag;
		if( flag == true )
		{
			Animation train_fall = transform.parent.gameObject.transform.parent.
				GetComponent<Home_Screen>().GetScript<Animation> ("home_03_rosen");

			ActiveAnimation.Play( train_fall, AnimationOrTween.Direction.Reverse );
		}

	}
	public void SetBannerAnimeActive( bool flag )
	{
		m_btnBack.GetComponents<UIPlayAnimation>()[2].enabled = flag;
		if( flag == true )
		{
			Animation banner_animation = transform.parent.gameObject.transform.parent.
				GetComponent<Home_Screen>().GetScript<Animation> ("panel");
			ActiveAnimation.Play( banner_animation, AnimationOrTween.Direction.Reverse );
		}
	}

	public void ClickBackForTokumu()
	{
		// All three are disabled first. They are turned back on below only where a position check,
		// or the closing SetBannerAnimeActive and SetTrainAnimeActive calls, enables them.
		m_btnBack.SetActive( false );
		m_btnBack.GetComponents<UIPlayAnimation>()[0].enabled = false;
		m_btnBack.GetComponents<UIPlayAnimation>()[1].enabled = false;
		m_btnBack.GetComponents<UIPlayAnimation>()[2].enabled = false;

		// Each panel tween is reversed only when that panel's current local position lies past the
		// given threshold.
		if (m_anime_set3.transform.localPosition.x <= 500f)
						m_anime_set3.GetComponent<TweenPosition>().PlayReverse();
		if (m_anime_set1.transform.localPosition.y > -500f)
						m_anime_set1.GetComponent<TweenPosition>().PlayReverse();
		if (m_anime_set2.transform.localPosition.y > -500f)
						m_anime_set2.GetComponent<TweenPosition>().PlayReverse();
		if(m_bgContainer2.transform.localPosition.x > 0.0f){
			ChangeTrain( train_none );
		}

		if(m_btn_train1.transform.localPosition.x > 400.0f){
			if (m_btn_train2.transform.localPosition.x > 400.0f)
			{
				m_btnBack.GetComponents<UIPlayAnimation>()[0].enabled = true;
			}
		}

		if(m_jihen_tokumu_set.transform.parent.transform.localPosition.y < -600.0f){
			m_btnBack.GetComponents<UIPlayAnimation>()[2].enabled = true;
		}
		
		if(m_mail_present_set.transform.localPosition.y > 0.0f){
			if(m_mail_present_set.transform.localPosition.x > 0.0f){
				m_mail_present_set.GetComponent<TweenPosition>().ResetToBeginning();			
				m_mail_present_set.GetComponent<TweenPosition>().PlayForward();
			}
		}
		
		if(m_launcher_set.transform.localPosition.x > 1000){
			m_btnBack.GetComponents<UIPlayAnimation>()[1].enabled = true;
		}

		if (m_anime_set4.transform.localPosition.y > -10f) {
			m_anime_set4.GetComponent<TweenPosition>().PlayReverse();
			// Set replaces any earlier onFinished handler, so repeated clicks don't stack
			// callbacks.
			EventDelegate.Set( m_anime_set4.GetComponent<TweenPosition>().onFinished, ()=>{
				if( OnFinishedBackAnime != null ) { OnFinishedBackAnime(); }
				OnFinishedBackAnime = null;
			} );
		}

		if (m_bgContainer2.transform.localPosition.x > 0.0f) {
			m_bgContainer2.GetComponent<TweenPosition> ().PlayReverse ();
		}

		ActiveAnimation main_anime = ActiveAnimation.Play( grandMenuManager.GetScript<Animation>("anime"), AnimationOrTween.Direction.Reverse);
		if( main_anime != null )
		{
			// Added as one-shot, so anime_2 reverses after anime finishes, and only once.
			EventDelegate.Add( main_anime.onFinished, ()=> {
				ActiveAnimation.Play( grandMenuManager.GetScript<Animation>("anime_2"), AnimationOrTween.Direction.Reverse);				
			}, true);
		}

		ActiveAnimation.Play( m_launcher_set.transform.parent.GetComponent<Animation>(), 
			AnimationOrTween.Direction.Forward );

		grandMenuManager.GetScript<TweenPosition>( "Btn_Sephirah" ).PlayForward();
		
		
		SetBannerAnimeActive( true );
		SetTrainAnimeActive( ( true ) );

		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	public void ClickBackForJihen()
	{
		m_btnBack.SetActive( false );
		m_btnBack.GetComponents<UIPlayAnimation>()[0].enabled = false;
		m_btnBack.GetComponents<UIPlayAnimation>()[1].enabled = false;
		m_btnBack.GetComponents<UIPlayAnimation>()[2].enabled = false;

		// The lock is taken only when the tween actually plays, because only its onFinished
		// handler releases it.
		if( m_anime_set4.transform.localPosition.y > -10f )
		{
			// クリック連打対策
			LockInputManager.SharedInstance.IsLock = true;

			m_anime_set4.GetComponent<TweenPosition>().PlayReverse();

			EventDelegate.Set( m_anime_set4.GetComponent<TweenPosition>().onFinished, ()=>{
				if( OnFinishedBackAnime != null ) { OnFinishedBackAnime(); }
				OnFinishedBackAnime = null;
				
				LockInputManager.SharedInstance.IsLock = false;
			});
		}

		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	/// <summary>
	/// Activates m_backImg[type] and deactivates the rest, skipping null slots; train_none (0)
	/// shows the first image.
	/// </summary>
	public void ChangeTrain( int type ){
		// TRAIN_TYPE.MAX is 3, which matches the three-slot m_backImg array.
		for (int i = 0; i < ((int)TRAIN_TYPE.MAX); ++i)
		{
			if (m_backImg[i] != null)
			{
				if (i == type)
				m_backImg[i].SetActive(true);
				else
					m_backImg[i].SetActive(false);
			}
		}
	}

    public enum TRAIN_TYPE
    {
        NONE,
        TRAIN1,
        TRAIN2,
        MAX
    }
}
