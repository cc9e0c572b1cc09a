/*
 * Runs the battle-in transition: while IsPlay is set, the mask's AdvScaleObj scale is updated on
 * every frame.
 */
using System.Collections;
using UnityEngine;

namespace Adv2
{
	public class AdvBattleEffect : MonoBehaviour
	{
		public GameObject m_maskObject;

		private AdvScaleObj m_scaleObject;

		public bool IsPlay
		{
			get;
			set;
		}

		private void Awake()
		{
			m_scaleObject = m_maskObject.GetComponent<AdvScaleObj>();
		}

		private void Update()
		{
			if (IsPlay)
			{
				m_scaleObject.SetScaleObject();
			}
		}

		public void StartBattleEffect()
		{
			StartCoroutine(PlayingBattleIn());
		}

		/// <summary>
		/// Scales alone for one second, then starts a one-second fade-out and keeps scaling until
		/// the fade ends, about two seconds in all.
		/// </summary>
		private IEnumerator PlayingBattleIn()
		{
			IsPlay = true;
			yield return new WaitForSeconds(1f);
			MonoSingleton<FadeManager>.instance.SetFadeTime(1f);
			MonoSingleton<FadeManager>.instance.FadeOut(EFadeType.eFADE_NONE);
			while (MonoSingleton<FadeManager>.instance.IsFade())
			{
				yield return null;
			}
			IsPlay = false;
		}
	}
}
