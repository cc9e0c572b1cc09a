/*
 * Inserts a random pause before each loop of a looping Animation. Awake turns off autoplay. Setup
 * stops and disables the Animation and picks a wait between minTime and maxTime. Update adds up
 * frame time until the wait runs out and Play restarts it. While playing, Update watches each
 * playing looped state and calls Setup again when the state's time reaches its clip length. Setup
 * does nothing unless the default clip's wrapMode is Loop.
 */
using UnityEngine;

/// <summary>
/// アニメーション状態をリセット、再生を遅延させる
/// </summary>
public class AnmStartDelay : MonoBehaviour
{
  [SerializeField]
  private float minTime;
  [SerializeField]
  private float maxTime;
  private Animation anm;

  private float currentWaitTime;
  private float nextStartTime;
  private bool bWaiting;
  #region | MonoBehaviour messages

  void Awake()
  {
    this.anm = this.GetComponent<Animation>();
    if (this.anm != null)
      this.anm.playAutomatically = false;
  }

  void Start()
  {
    this.Setup();
  }

  void Update()
  {
    if (this.anm == null)
    {
      return;
    }

    // 待機中
    if (this.bWaiting)
    {
      this.currentWaitTime += Time.deltaTime;

      if (this.currentWaitTime < this.nextStartTime)
      {
        return;
      }

      // アニメ開始
      this.Play();
    }
    // 再生中
    else if (this.anm.isPlaying)
    {
      foreach (AnimationState state in this.anm)
      {
        // 再生中のみ判定する
        if (!this.anm.IsPlaying(state.clip.name))
        {
          continue;
        }

        // ループ再生じゃなかったら
        if (state.clip.wrapMode != WrapMode.Loop)
        {
          continue;
        }

        // まだ終了してなかったら
        if (state.time < state.clip.length)
        {
          continue;
        }

        // A looped state's time keeps counting past the clip length, so reaching the length means
        // one full cycle has played and a new random wait starts.
        this.Setup();
      }
    }
  }

  #endregion
  #region プライベートメソッド

  /// <summary>
  /// 準備
  /// </summary>
  private void Setup()
  {
    if (this.anm == null)
      return;

    if (this.anm.clip == null)
      return;

    // ループ再生じゃなかったら
    if (this.anm.clip.wrapMode != WrapMode.Loop)
      return;

    this.anm.Stop();
    this.anm.enabled = false;
    // The float Random.Range includes both ends, so minTime 1 and maxTime 3 gives a wait from 1 to
    // 3 seconds.
    this.nextStartTime = Random.Range(this.minTime, this.maxTime);
    this.currentWaitTime = 0;
    this.bWaiting = true;
  }

  /// <summary>
  ///  開始
  /// </summary>
  private void Play()
  {
    if (this.anm == null)
      return;

    this.anm.enabled = true;
    this.anm.Play();
    this.bWaiting = false;
  }

  #endregion
}
