/*
 * Collects coroutines in push order and runs them one after another on this component, each
 * starting only after the previous one finishes, then calls the optional callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BradeRel.Unity;

/// <summary>
/// コルーチンチェインを簡単に作る
/// 
/// </summary>
public class CSCoroutineChain : MonoBehaviour {

  private readonly List<IEnumerator> m_routines = new List<IEnumerator>();

  public virtual void Awake () {}
  public virtual void OnDestroy () { }

  public void Reset() { m_routines.Clear(); }
  // コルーチン追加
  public void Push(IEnumerator routine) { m_routines.Push(routine); }
  // コルーチン削除
  public void Pop() { if(m_routines.Count>0) m_routines.Pop(); }
  // Run
  public IEnumerator Run(System.Action didEnd=null) {
    yield return null;
    // Leave the list unchanged through Push, Pop or Reset while this loop runs, because a List
    // throws if it is modified during enumeration.
    foreach(var c in m_routines) { yield return StartCoroutine(c); }
    if(didEnd!=null) didEnd();
  }
}
