/*
 * Holds the adventure scene's background layers: a main background, a second "nega" layer and a
 * sky, each drawn through the Renderer of an assigned object. Awake caches those renderers, the
 * background's starting local position and a child camera, so it must run before any setter is
 * called. Textures arrive through asynchronous asset loads whose callbacks apply them, so a setter
 * returns before its texture is shown. ChangeBackGround starts up to three such loads at once, and
 * the main background load also resets the position that AdvBgScroll moves.
 */
using System;
using UnityEngine;

namespace Adv2
{
	public class AdvBG : MonoBehaviour
	{
		public GameObject m_objBg;

		public GameObject m_objNegaBg;

		public GameObject m_objSky;

		[SerializeField]
		private Texture2D m_texBG;

		private Texture2D m_texNega;

		private Renderer m_rendererBG;

		private Vector3 m_defBgPos;

		private Renderer m_rendererNega;

		private Renderer m_rendererSky;

		private Camera m_bgCamera;

		public static readonly int cDefaultSkyIndex = 0;

		public Vector3 DefBgPos
		{
			get
			{
				return m_defBgPos;
			}
		}

		public Texture2D TexBG
		{
			get
			{
				return m_texBG;
			}
		}

		public Camera BGCamera
		{
			get
			{
				return m_bgCamera;
			}
		}

		private void Awake()
		{
			m_rendererBG = m_objBg.GetComponent<Renderer>();
			// Saved once so that SetDefaultPos and the scroll offsets always measure from the
			// layout position rather than from a scrolled one.
			m_defBgPos = m_objBg.transform.localPosition;
			m_rendererNega = m_objNegaBg.GetComponent<Renderer>();
			m_rendererSky = m_objSky.GetComponent<Renderer>();
			// Takes the first child camera named Bg_Camera; BGCamera stays null if none matches.
			Camera[] componentsInChildren = gameObject.GetComponentsInChildren<Camera>();
			Camera[] array = componentsInChildren;
			foreach (Camera camera in array)
			{
				if (camera.gameObject.name == "Bg_Camera")
				{
					m_bgCamera = camera;
					break;
				}
			}
		}

		public void SetBGTexture(string bgName)
		{
			// Until the new load's callback runs, TexBG returns null.
			if (m_texBG != null)
			{
				m_texBG = null;
			}
			string path = "Adv2/Textures/" + bgName;
			AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object assetObj, bool isError)
			{
				// The this == null test is Unity's destroyed-object check, so a callback that
				// arrives after this component is destroyed does nothing.
				if (!isError && !(this == null))
				{
					UITexture component = (assetObj as GameObject).GetComponent<UITexture>();
					m_texBG = (Texture2D)component.mainTexture;
					// Reapplies both layers, which also puts back a nega texture loaded earlier,
					// then undoes any scroll offset.
					ChangeBGTexture();
					SetDefaultPos();
				}
			});
		}

		/// <summary>
		/// Loads the named background; the battle-in texture and the default sky are loaded with
		/// it when asked.
		/// </summary>
		public void ChangeBackGround(string bgName, bool isBattleIn, bool isDefaultSky)
		{
			SetBGTexture(bgName);
			if (isBattleIn)
			{
				SetBattleInTexture();
			}
			if (isDefaultSky)
			{
				SetSkyTexture(cDefaultSkyIndex);
			}
		}

		public void SetBattleInTexture()
		{
			if (m_texNega != null)
			{
				m_texNega = null;
			}
			string path = "Adv2/Textures/battle_in_bg";
			AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object assetObj, bool isError)
			{
				if (!isError && !(this == null))
				{
					UITexture component = (assetObj as GameObject).GetComponent<UITexture>();
					m_texNega = (Texture2D)component.mainTexture;
					m_rendererNega.material.mainTexture = m_texNega;
				}
			});
		}

		public void SetSkyTexture(int iSky)
		{
			// An index at or past the sky list count falls back to the default 0; for example, 5
			// with three skies loads sky 0.
			if (iSky >= AdvSkyDefineManager.GetSkyNameList().Count)
			{
				iSky = 0;
			}
			string path = "Adv2/Textures/" + AdvSkyDefineManager.GetSkyNameByIndex(iSky);
			AssetBundleManager.GetAsset(path, delegate(UnityEngine.Object assetObj, bool isError)
			{
				if (!isError && !(this == null))
				{
					UITexture component = (assetObj as GameObject).GetComponent<UITexture>();
					Texture2D mainTexture = (Texture2D)component.mainTexture;
					m_rendererSky.material.mainTexture = mainTexture;
				}
			});
		}

		public void ChangeBGTexture()
		{
			m_rendererBG.material.mainTexture = m_texBG;
			m_rendererNega.material.mainTexture = m_texNega;
		}

		public void SetDefaultPos()
		{
			m_objBg.transform.localPosition = m_defBgPos;
		}

		/// <summary>
		/// Shows a texture on the background without storing it, so a later ChangeBGTexture
		/// restores TexBG.
		/// </summary>
		public void ChangeExBGTexture(Texture2D exBG)
		{
			m_rendererBG.material.mainTexture = exBG;
			m_rendererNega.material.mainTexture = m_texNega;
		}

		public void SetBgPos(Vector3 pos)
		{
			m_objBg.transform.localPosition = pos;
		}
	}
}
