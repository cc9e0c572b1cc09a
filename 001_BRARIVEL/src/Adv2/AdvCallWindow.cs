/*
 * A text window with several base frames, of which at most one is shown, chosen by EBaseType.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvCallWindow : AdvTextWindow
	{
		public enum EBaseType
		{
			eNormal,
			eShout
		}

		public GameObject[] m_wndBase;

		protected override void Awake()
		{
			base.Awake();
			GameObject[] wndBase = m_wndBase;
			foreach (GameObject gameObject in wndBase)
			{
				gameObject.SetActive(false);
			}
		}

		public void SetActiveBase(EBaseType type)
		{
			GameObject[] wndBase = m_wndBase;
			foreach (GameObject gameObject in wndBase)
			{
				gameObject.SetActive(false);
			}
			int num = (int)type;
			// The enum value is the array index (eNormal 0, eShout 1), so m_wndBase needs two
			// entries for eShout.
			m_wndBase[num].SetActive(true);
		}
	}
}
