/*
 * Loads a character's motion clips from the Chara/Motion bundle into the character's own Animation
 * and plays them by index through CharaMotionDefineManager. Init must run first; while no
 * Animation was found, PlayAnim, isPlaying and Resume do nothing and return false where they
 * return a value. AdvCharaMove and AdvCharaRot also drive it, playing a motion while moving and
 * the idle motion when done.
 */
using System.Collections;
using UnityEngine;

namespace Adv2
{
	public class AdvCharaMotion : MonoBehaviour
	{
		private Animation m_animation;

		private int m_curMotion;

		/// <summary>
		/// Runs as a coroutine whose last yielded value is a bool telling whether the clips loaded.
		/// It yields false at once if no Animation is found in the children.
		/// </summary>
		public IEnumerator Init(string chara)
		{
			m_animation = base.gameObject.GetComponentInChildren<Animation>();
			if (m_animation == null)
			{
				yield return false;
				yield break;
			}
			// AlwaysAnimate keeps motions advancing even when the character is off screen.
			m_animation.cullingType = AnimationCullingType.AlwaysAnimate;
			string locPath = "Chara/Motion/" + chara;
			bool isWait = true;
			bool isErr = false;
			AssetBundleManager.GetAsset(locPath, delegate(UnityEngine.Object assetObj, bool isError)
			{
				isWait = false;
				if (isError)
				{
					isErr = true;
				}
				else if (this == null)
				{
					isErr = true;
				}
				else
				{
					Animation component = (assetObj as GameObject).GetComponent<Animation>();
					// Only clips named in the motion list are copied, and missing names are
					// skipped.
					foreach (string motionName in CharaMotionDefineManager.GetMotionNameList())
					{
						AnimationClip clip = component.GetClip(motionName);
						if (clip != null)
						{
							m_animation.AddClip(clip, clip.name);
						}
					}
				}
			});
			// Waits frame by frame until the load callback clears isWait.
			while (isWait)
			{
				yield return null;
			}
			yield return !isErr;
		}

		public bool PlayAnim(int motion, bool isFade = true)
		{
			if (m_animation == null)
			{
				return false;
			}
			AnimationClip clip = m_animation.GetClip(CharaMotionDefineManager.GetMotionNameByIndex(motion));
			if (clip == null)
			{
				return false;
			}
			// Only looping clips crossfade over 0.5 seconds and are recorded for Resume. One-shot
			// clips and unfaded plays start at once and leave the recorded motion unchanged.
			if (isFade && clip.wrapMode != WrapMode.Once)
			{
				m_animation.CrossFade(CharaMotionDefineManager.GetMotionNameByIndex(motion), 0.5f);
				m_curMotion = motion;
			}
			else
			{
				m_animation.Play(CharaMotionDefineManager.GetMotionNameByIndex(motion));
			}
			// While the mission is suspended, a one-shot clip jumps to its last frame and shows
			// its end pose at once.
			if (GameStateManager.Mission.IsSuspend && clip.wrapMode == WrapMode.Once)
			{
				string motionNameByIndex = CharaMotionDefineManager.GetMotionNameByIndex(motion);
				AnimationState animationState = m_animation[motionNameByIndex];
				animationState.time = animationState.length;
			}
			return true;
		}

		public bool isPlaying()
		{
			if (m_animation == null)
			{
				return false;
			}
			return m_animation.isPlaying;
		}

		public void Resume()
		{
			if (!(m_animation == null))
			{
				// Replays the last crossfaded motion, or index 0 if none was recorded.
				AnimationClip clip = m_animation.GetClip(CharaMotionDefineManager.GetMotionNameByIndex(m_curMotion));
				if (!(clip == null))
				{
					m_animation.Play(CharaMotionDefineManager.GetMotionNameByIndex(m_curMotion));
				}
			}
		}
	}
}
