/*
 * Shows one back image at a time under this object, built from a prefab and filled with a texture
 * from the Adv2/BG bundle path, and fades it with a TweenAlpha. Create replaces the current image
 * and FadeIn wraps Create. FadeOut and Release act on the image recorded by the last successful
 * load.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvBackTexture : MonoBehaviour
	{
		public GameObject m_prfBackTexture;

		protected UITexture m_uiBackTexture;

		public GameObject Create(int id)
		{
			// Destroys the previous image first, so only one is kept.
			Release();
			GameObject obj = Object.Instantiate(m_prfBackTexture);
			obj.transform.parent = base.gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			// The id is padded to four digits, so id 7 loads Adv2/BG/0007. m_uiBackTexture is set
			// only when this load succeeds.
			AssetBundleManager.GetAssetSync("Adv2/BG/" + id.ToString("d4"), delegate(UnityEngine.Object asset, bool isError)
			{
				if (!isError && !(this == null))
				{
					UITexture component = (asset as GameObject).GetComponent<UITexture>();
					m_uiBackTexture = obj.GetComponent<UITexture>();
					m_uiBackTexture.mainTexture = component.mainTexture;
				}
			}, true);
			return obj;
		}

		public TweenAlpha FadeIn(int id, float fadeTime)
		{
			GameObject gameObject = Create(id);
			TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();
			if (tweenAlpha == null)
			{
				tweenAlpha = gameObject.AddComponent<TweenAlpha>();
			}
			tweenAlpha.duration = fadeTime;
			tweenAlpha.from = 0f;
			tweenAlpha.to = 1f;
			// Rewinding first makes a reused tween start again from alpha 0.
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			return tweenAlpha;
		}

		/// <summary>
		/// Returns null when no image has loaded. The faded image is left in place until Release is
		/// called.
		/// </summary>
		public TweenAlpha FadeOut(float fadeTime)
		{
			if (m_uiBackTexture == null)
			{
				return null;
			}
			TweenAlpha tweenAlpha = m_uiBackTexture.gameObject.GetComponent<TweenAlpha>();
			if (tweenAlpha == null)
			{
				tweenAlpha = m_uiBackTexture.gameObject.AddComponent<TweenAlpha>();
			}
			tweenAlpha.duration = fadeTime;
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
			return tweenAlpha;
		}

		public void Release()
		{
			if (m_uiBackTexture != null)
			{
				Object.Destroy(m_uiBackTexture.gameObject);
				m_uiBackTexture = null;
			}
		}
	}
}
