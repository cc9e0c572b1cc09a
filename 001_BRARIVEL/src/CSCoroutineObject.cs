using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// コルーチンをうまく使うための入れ物
/// </summary>
public class CSCoroutineObject : MonoBehaviour, IDisposable
{
  /// <summary>
  /// Cached container for every instance. A destroyed Unity object compares equal to null, so the
  /// getter rebuilds it.
  /// </summary>
  private static GameObject _ParentObject = null;

  public CSCoroutineObject()
  {
    DestroyAutomatically = true;
  }

  /// <summary>
  /// コルーチンのコンテナを収めるオブジェクトの名前
  /// </summary>
  private static readonly string CONTAINER_GO_NAME = "CSCoroutineContainer";

  /// <summary>
  /// 親オブジェクト
  /// </summary>
  /// <value>The parent game object.</value>
  private static GameObject ParentGameObject {
    get {
      if (_ParentObject == null) {
        // CSCoroutineObjectを格納しているオブジェクトのコンテナを取得する
        _ParentObject = GameObject.Find(CONTAINER_GO_NAME);
        if (_ParentObject == null) {
          _ParentObject = new GameObject();
          _ParentObject.name = CONTAINER_GO_NAME;
          _ParentObject.transform.position = Vector3.zero;
          // Scene 切り替えで死なないように
          DontDestroyOnLoad(_ParentObject);
        }
      }
      return _ParentObject;
    }
  }

  /// <summary>
  // 新規作成
  /// </summary>
  /// <returns>CSCoroutineObject</returns>
  public static CSCoroutineObject Create()
  {
    // Every instance is a component on the shared container, which lets StopAll find them all
    // there.
    return ParentGameObject.AddComponent<CSCoroutineObject>();
  }

  /// <summary>
  /// Execs the coroutine.
  /// </summary>
  /// <param name="routine">Routine.</param>
  public static void ExecCoroutine( IEnumerator routine ) {
    // Makes a new object per call. DestroyAutomatically starts true, so the object removes itself
    // when the routine ends.
    CSCoroutineObject csco = CSCoroutineObject.Create();
    csco.Exec(routine);
  }

  /// <summary>
  /// すべてのコルーチンを止める
  /// </summary>
  public static void StopAll()
  {
    // GetComponentsInChildren also returns components on the container itself.
    CSCoroutineObject[] csco_arr = ParentGameObject.GetComponentsInChildren<CSCoroutineObject>();
    foreach (var csco in csco_arr)
      csco.Dispose();
  }


  /// <summary>
  /// exec()の実行が終了していると true
  /// </summary>
  /// <value><c>true</c> if this instance is end; otherwise, <c>false</c>.</value>
  public bool IsEnd { get; set; }

  /// <summary>
  /// コルーチン終了時にオブジェクトを削除するかどうか
  /// </summary>
  /// <value><c>true</c> if destroy automatically; otherwise, <c>false</c>.</value>
  public bool DestroyAutomatically { get; set; }

  /// <summary>
  /// コルーチンを実行
  /// </summary>
  /// <param name="main">Main.</param>
  public void Exec(IEnumerator main)
  {
    StartCoroutine(this.ExecProc(main));
  }

  /// <summary>
  /// コルーチンの実行処理部分、exec()に渡してコルーチンを実行する。
  /// </summary>
  /// <returns>The proc.</returns>
  /// <param name="main">Main.</param>
  public IEnumerator ExecProc(IEnumerator main)
  {
    // Running ExecProc again on an object that has already finished does nothing.
    if (IsEnd) yield break;
    IsEnd = false;
    // Waits for the whole routine, nested yields included, before IsEnd is set.
    yield return StartCoroutine(main);
    IsEnd = true;
    if (DestroyAutomatically)
      Dispose();
  }


  /// <summary>
  /// コルーチンをストップ
  /// </summary>
  public void Stop()
  {
    // Stops every coroutine on this component, including the one that ExecProc started.
    StopAllCoroutines();
    IsEnd = false;
  }

  /// <summary>
  // 初期化
  /// </summary>
  public void Awake()
  {
    name = "CSCoroutineObject";
  }

  /// <summary>
  // 破棄
  /// </summary>
  public void Dispose()
  {
    Stop();
    // Removes only this component and leaves the shared container in place.
    Destroy(this);
  }
}
