/*
 * Scrolls the AdvBG background vertically over a set time and swaps in a given texture for it.
 * Init sets the direction and duration and starts the texture load; Update then moves the
 * background each frame until the scroll is done. The component then destroys itself, so each
 * scroll needs a fresh instance.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvBgScroll : MonoBehaviour
	{
		private float m_from;

		private float m_to;

		private float m_progTime;

		private AdvBG m_bg;

		private Texture2D m_texture;

		private float m_curTime;

		/// <summary>
		/// Full scroll distance in local y units, added to the default background position.
		/// </summary>
		private readonly float cScrollRange = 21.85f;

		public bool IsScroll
		{
			get;
			set;
		}

		private void Awake()
		{
			m_bg = GetComponent<AdvBG>();
			IsScroll = false;
		}

		private void Update()
		{
			if (IsScroll)
			{
				Exec();
			}
		}

		public void Init(EScrollType type, float time, string texName)
		{
			if (!(m_bg == null))
			{
				if (type == EScrollType.eUp)
				{
					m_from = 0f;
					m_to = 1f;
				}
				else
				{
					m_from = 1f;
					m_to = 0f;
				}
				m_progTime = time;
				string path = GameDefine.cAdvTextureFolderPath + texName;
				// The texture load runs apart from the movement, which may start before the
				// texture arrives.
				AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object assetObj, bool isError)
				{
					if (!isError && !(this == null))
					{
						UITexture component = (assetObj as GameObject).GetComponent<UITexture>();
						m_texture = (Texture2D)component.mainTexture;
						if (m_texture != null)
						{
							m_bg.ChangeExBGTexture(m_texture);
						}
					}
				});
				// A near-zero duration jumps straight to the end offset; for example, eUp places
				// the background 21.85 above its default.
				if (m_progTime < 0.001f)
				{
					float num = cScrollRange * m_to;
					Vector3 defBgPos = m_bg.DefBgPos;
					defBgPos.y += num;
					m_bg.SetBgPos(defBgPos);
					Object.Destroy(this);
				}
				else
				{
					IsScroll = true;
				}
			}
		}

		private void Exec()
		{
			m_curTime += Time.deltaTime;
			float num = Mathf.Clamp(m_curTime / m_progTime, 0f, 1f);
			// Blends between the end points; for example, eUp at half time gives 21.85 * 0.5 =
			// 10.925.
			float num2 = cScrollRange * (num * m_to + (1f - num) * m_from);
			Vector3 defBgPos = m_bg.DefBgPos;
			defBgPos.y += num2;
			m_bg.SetBgPos(defBgPos);
			if (num >= 1f)
			{
				IsScroll = false;
				Object.Destroy(this);
			}
		}
	}
}
