/*
 * Gives animation events a PlaySE target that plays the passed clip once on the sound manager's SE
 * channel, and skips null clips or a sound manager that does not exist yet.
 */
using UnityEngine;

// 参考：http://forum.unity3d.com/threads/adding-audio-event-to-animation-at-runtime-per-model-basis.133488/
[AddComponentMenu("NGUI/CS/AddAnimationEvent")]
public class AddAnimationEvent : MonoBehaviour
{
  // for Animation messaging
  void PlaySE(AudioClip se)
  {
    if (se == null)
    {
      return;
    }

    // シーン読み込み過程などでSoumd_Manger.SEが初期化前にここを通る可能性があるので
    // その場合は例外にならない様にする
    if (!Sound_Manager.IsInstance)
    {
      return;
    }

    Sound_Manager.SE.Play(se, false, 0f);
  }
}
