/*
 * Runs a home-screen banner carousel whose entries come from the cached NOTICE response. Init
 * counts the banners, binds the tap handler and shows the first image. Update then advances a
 * timer and, every banner_change_time seconds, starts TurnPage. TurnPage plays the page animation,
 * fires the aura effects on fixed delays, wraps the index and swaps the texture, which is read
 * from disk through a per-path texture cache. Stop, Resume and SetBannerActive share m_stopFlag,
 * which freezes both the timer and swipes, and DidTapBanner acts on whichever banner
 * m_currentBanner points at.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using BradeRel.Unity;

/// <summary>
/// ホーム画面ののスクロールバナー
/// </summary>
public class ScrollBanner : UIBase {
	/// <summary>
	/// シングルトン
	/// </summary>
	public static ScrollBanner SharedInstance;
	
	/// <summary>
	/// バナー画像を何秒ごとに入れ替えるか
	/// </summary>
	public float banner_change_time = 6.0f;

	/// <summary>
	/// 魔法陣流れ終わり直後にオーラが出るまでのスパン
	/// </summary>
	public float fx_aura_01_before = 0.5f;

	public float fx_aura_02_before = 0.2f;

	/// <summary>
	/// Eventのオーラが出てくるまでのスパン
	/// </summary>
	public float fx_aura_01_after = 0.35f;
	public float fx_aura_02_after = 1.5f;

	// テクスチャのキャッシュ
	private Dictionary<string,Texture2D> textureCahce = new Dictionary<string,Texture2D>();

	// 移動量計算用
	private float deltaX;

	// バナーの総数
	private int m_bannerCount;

	/// <summary>
	/// スクロールを一時停止するか。例:地図画面ではtrue
	/// </summary>
	private bool m_stopFlag;
	
	/// <summary>
	/// ページを切り替えている最中か
	/// </summary>
	private bool m_pageTurning;
	
	/// <summary>
	/// 現在のバナーが何枚目か。０スタート。
	/// </summary>
	private int m_currentBanner;
	
	/// <summary>
	/// バナー画像を最後に入れ替えて、今何秒経過しているか。
	/// </summary>
	private float m_currentBannerTime;

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake(){
		// A second instance destroys its own GameObject, so the first one to wake remains the
		// static instance.
		if( SharedInstance != null ) {
			Destroy (gameObject);
			return;
		}
		SharedInstance = this;
	}

	/// <summary>
	/// スクロールを止めていいか
	/// </summary>
	public static void Stop()
	{
		// These static wrappers do nothing when no instance exists, so callers need no null check.
		if( SharedInstance != null ){
			SharedInstance.StopImpl();
		}
	}
	
	/// <summary>
	/// スクロールを再開して良いか
	/// </summary>
	public static void Resume()
	{
		if( SharedInstance != null ){
			SharedInstance.ResumeImpl();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(){

		// NOTICEがnullならバナー非表示がでてバクるので対策
		if( BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE         != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length > 0 
		   ) {
			// When the list is missing or empty, m_bannerCount keeps its previous value (0 on a
			// fresh instance) and no texture is loaded.
			m_bannerCount = BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length;

		}


		
		EventDelegate.Set (GetScript<UIButton>("btn_07").onClick, DidTapBanner);
		
		m_currentBanner				= 0;
		m_currentBannerTime			= 0;
		
		gameObject.AddComponent<UIEventTrigger>();

		if( m_bannerCount != 0 ) {
			ChangeTexture();
		}
	}

	private ParticleSystem aura01Effect;
	private ParticleSystem[] aura02Effects;
	/// <summary>
	/// Looks up the aura particle systems lazily, and only finds them while the home screen has a
	/// grand menu manager. A wait coroutine that has to fetch them neither plays nor stops them on
	/// that pass.
	/// </summary>
	private void GetAura()
	{
		// ホーム画面のみの実行
		if( Home_Screen.SharedInstance.m_grandMenuManager != null ) {
			aura01Effect = Home_Screen.SharedInstance.m_grandMenuManager.GetScript<Transform>("fx_aura_01").GetComponentInChildren<ParticleSystem>();
			aura02Effects = Home_Screen.SharedInstance.m_grandMenuManager.GetScript<Transform>("fx_aura_02").GetComponentsInChildren<ParticleSystem>();
		}
	}
	
	/// <summary>
	/// イベント開催バナータップ時の処理
	/// </summary>
	private void DidTapBanner(){
		// The banner's TYPE picks the action. Type 0 changes scene to the URL, with the gacha
		// scene blocked until its button is unlocked. Type 1 opens the URL in a web view, and type
		// 2 does the same after notifying the home screen. Any other TYPE is ignored.
		if( BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE                    != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER           != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length     > 0 
		   && m_currentBanner 											   < BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length
		){
			var notice = BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER[ m_currentBanner ];
			
			// TYPEによる分岐
			switch( notice.TYPE )
			{
			// ガチャ画面
			case 0:
				// ガチャのバナーならガチャがアンロックか調べる
				if( notice.URL.Equals( "gacha" ) )
				{
					if( !TutorialHomeUnlockManager.IsUnlock( TutorialHomeUnlockManager.HomeButton.Gacha ) )
					{
						return;
					}
				}
				
				Scenes.Change ( notice.URL );
				break;

			// 外部リンク
			case 1:
				Stop();

				// 外部リンクにユーザー情報処理
				if( notice.URL.IndexOf("?") != -1 ){
					// The invite code and the escaped player name are appended as cd and hn,
					// joined with & when the URL already has a query; for example, base?x=1
					// becomes base?x=1&cd=…&hn=…. Scrolling stays stopped until the web view
					// invokes the callback that calls Resume.
					WebView.Open( notice.URL+string.Format( "&cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name) ), ()=>{ Resume(); } );
				}else{
					WebView.Open( notice.URL+string.Format( "?cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name) ), ()=>{ Resume(); } );
				}
				
				break;
			
			case 2:
				Stop();

				if( Home_Screen.SharedInstance.m_grandMenuManager != null ) {
					Home_Screen.SharedInstance.DidTapScrollBannerForEvent();
				}

				// 外部リンクにユーザー情報処理
				if( notice.URL.IndexOf("?") != -1 ){
					WebView.Open( notice.URL+string.Format( "&cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name) ), ()=>{ Resume(); } );
				}else{
					WebView.Open( notice.URL+string.Format( "?cd={0}&hn={1}", BRARIVELApp.UserData.InviteCode, WWW.EscapeURL(BRARIVELApp.UserData.Name) ), ()=>{ Resume(); } );
				}
				
				break;
			default:
				break;
			}
			
		}


		
	}

	/// <summary>
	/// 毎フレームの処理
	/// </summary>
	private void Update(){

		// スクロールしていい処理か
		if( m_stopFlag ) 				return;

		// ページが切り替えられてるか？
		if( ActiveAnimation.current != null ) 		return;



		// 時間経過
		m_currentBannerTime += Time.deltaTime;
		// Time only accumulates while scrolling is not stopped and no ActiveAnimation is running.
		// With the default 6 s, the page turns on the first frame past 6 s; with a single banner,
		// only the timer resets.
		if( m_currentBannerTime > banner_change_time )
		{
			m_currentBannerTime = 0;
			// ページを切り替える
			if (m_bannerCount > 1) {
				StartCoroutine( TurnPage() );
			}

		}
	}
	
	/// <summary>
	/// バナー画像をタップ押し下げ、離したときの処理 ドラッグ判定はここで行える
	/// </summary>
	/// <param name="isDown">Is down.</param>
	private void OnPress(bool isDown){
		if( m_stopFlag ) 		return;
		// Only the last OnDrag delta counts, because OnDrag overwrites deltaX. On release, a
		// leftward value below -2 resets the timer and turns forward, and a rightward value above
		// 2 only resets the timer. A release during a page turn does neither.
		if( !isDown ){

			if( m_pageTurning ){

			}else if( deltaX < -2.0f && ActiveAnimation.current == null ){
				m_currentBannerTime = 0;
				StartCoroutine( TurnPage() );// 左方向にドラッグしたので次のページ
			}else if( deltaX >  2.0f && ActiveAnimation.current == null ){
				m_currentBannerTime = 0;//前の写真
			}
			
			// The delta is cleared on every release so that a later plain tap does not read a
			// stale drag.
			deltaX = 0;
		}
	}
	
	/// <summary>
	/// ドラッグしたときのデルタ量が入ってくる
	/// </summary>
	/// <param name="delta">Delta.</param>
	private void OnDrag(Vector2 delta){
		deltaX = delta.x;


	}



	/// <summary>
	/// コルーチンでアニメーション再生中等はTurnPageを受け付けない
	/// </summary>
	private IEnumerator TurnPage( bool forward = true )
	{
		// m_pageTurning stays true from the animation start until the texture swap, and OnPress
		// checks it to ignore swipes in that window.
		m_pageTurning = true;

		// 前か後かってこと
		AnimationOrTween.Direction direction = forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse;
		ActiveAnimation aa;
		
		// The animation path is built from this GameObject's name.
		Animation pageAnimation = GetScript<Animation>(name + "/anime" );
		pageAnimation.Stop();//間隔調整するために一度ストップしてから再生する
		aa = ActiveAnimation.Play( pageAnimation, direction );
		
		if( aa != null ){
			// Registered as a one-shot handler, so each page turn adds exactly one finish handler,
			// which restarts the aura effects.
			EventDelegate.Add( aa.onFinished, new EventDelegate(OnFinishedForwardAnime), true);
		}
		
		
		// 魔法陣のアニメーションが始まってから、前のオーラのアニメーションが始まり終わるまで
		StartCoroutine( WaitForShakeAnimeBefore() );
		
		// The index and texture change after fx_aura_01_before seconds, part way through the page
		// animation rather than at its end.
		yield return StartCoroutine( WaitForNormalAnimeBefore() );

		m_currentBanner += (forward ? 1 : -1);
		// The modulo plus the negative correction wrap the index in both directions. With 3
		// banners, forward from 2 gives 3 % 3 = 0, and backward from 0 gives -1 % 3 = -1, which is
		// corrected to 2.
		m_currentBanner = m_currentBanner % m_bannerCount;
		if( m_currentBanner < 0 )
		{
			m_currentBanner += m_bannerCount;
		}
		
		ChangeTexture ();
		
		m_pageTurning = false;
	}
	
	/// <summary>
	/// ページアニメーション終了後バナー切り替えを少し保留
	/// </summary>
	private IEnumerator WaitForNormalAnimeBefore()
	{
		yield return new WaitForSeconds(fx_aura_01_before);

		if( aura01Effect != null )
		{
			aura01Effect.Stop();
		}else{
			GetAura();
		}
	}
	
	// シェイクアニメーション開始まで待たないなら不要
	private IEnumerator WaitForShakeAnimeBefore()
	{
		yield return new WaitForSeconds(fx_aura_02_before);
		
		if( aura02Effects != null )
		{
			foreach( ParticleSystem effect in aura02Effects )
			{
				effect.Play();
			}
		}else{
			GetAura();
		}
	}

	/// <summary>
	/// ページアニメーション終了後バナー切り替えを少し保留
	/// </summary>
	private IEnumerator WaitForNormalAnimeAfter()
	{
		yield return new WaitForSeconds(fx_aura_01_after);
		
		if( aura01Effect != null )
		{
			aura01Effect.Play();
		}else{
			GetAura();
		}
	}

	// シェイクアニメーション終了まで待たないなら不要
	private IEnumerator WaitForShakeAnimeAfter()
	{
		yield return new WaitForSeconds(fx_aura_02_after);
	}
	
	
	/// <summary>
	/// Once the page animation finishes, aura01 starts again fx_aura_01_after seconds later.
	/// </summary>
	private void OnFinishedForwardAnime(){
		StartCoroutine( WaitForNormalAnimeAfter() );
		StartCoroutine( WaitForShakeAnimeAfter() );
	}
	

	/// <summary>
	/// バナー画像を切り替える
	/// </summary>
	private void ChangeTexture(){

		// NOTICEがnullならバナー非表示がでてバクるので対策
		if( BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE                    != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER           != null 
		   && BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length     > 0 
		   && m_currentBanner 											  < BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER.Length ) {

		
			// Only an already cached file is used here. If nothing exists at CachePath, this
			// method downloads nothing and the current texture stays.
			var param = new DownloadCoroutine.Params(){
				url		= BRARIVEL.Net.NetworkManager.CurrentAssetURL + "banner/" + BRARIVEL.Net.NetworkManager.ResponseCache.NOTICE.BUNNER[m_currentBanner].ASSET_URL,
				cacheDir = CSSystem.CachesDirectoryPath,
				getHash	= MD5.ComputeHash,
			};

			//過去に落としたバナー画像ならそのキャッシュを使用する
			if( File.Exists(param.CachePath) ){
				
				var bytes = File.ReadAllBytes( param.CachePath );
				if( bytes != null ){
					// Textures are kept per cache path, so each banner's bytes are decoded only
					// once for the life of this instance.
					if( textureCahce.ContainsKey( param.CachePath ) ){
						GetScript<UITexture>("gacha_banner_texture").mainTexture = textureCahce[param.CachePath]; 
					}else{
						// キャシュがない場合は作成して保存
						var tex2d = new Texture2D(0,0);
						tex2d.LoadImage(bytes);

						textureCahce[param.CachePath] = tex2d;
						GetScript<UITexture>("gacha_banner_texture").mainTexture = textureCahce[param.CachePath]; 
					}
				}
			}

		}
	}

	/// <summary>
	/// フッター、バナーのアニメーションを止めます。
	/// x:Homeシーンでのみ使用可能
	/// </summary>
	public void SetBannerActive(bool flag){
		// The stop flag is the inverse of flag, so hiding the banner also freezes the timer and
		// swipes.
		m_stopFlag = !flag;

		GetScript<Transform>("anime").gameObject.SetActive(flag);
		GetScript<Transform>("tutorial_base").gameObject.SetActive(!flag);		// バナーが隠れてるかのフラグらしいので表示非表示と逆になります
		GetScript<UIButton>("btn_07").enabled = flag;
	}

	private void Destroy(){

		// Destroys every Texture2D held in the cache.
		foreach (var gameObject in textureCahce.Values) {
			Destroy(gameObject);
		}
	}


	/// <summary>
	/// スクロールを止めていいか
	/// </summary>
	private void StopImpl()
	{
		// Update and OnPress both return early while this flag is set.
		m_stopFlag = true;
	}
	
	/// <summary>
	/// スクロールを再開して良いか
	/// </summary>
	private void ResumeImpl()
	{
		m_stopFlag = false;
	}
}
