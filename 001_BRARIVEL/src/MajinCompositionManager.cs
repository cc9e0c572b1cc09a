/*
 * Sets up the composition screen at start. It shows the inventory's yen, leaves the red money
 * label empty, sets the expense to zero and fades in. The back button returns to the majin top
 * scene.
 */
using UnityEngine;

public class MajinCompositionManager : MonoBehaviour
{
	[SerializeField] private GameObject	m_backBtn;

	[SerializeField] private UILabel	m_moneyLabel;
	[SerializeField] private UILabel	m_moneyLabelRed;
	[SerializeField] private UILabel	m_expenseLabel;
	
	void Start ()
	{
		m_moneyLabel.text = BRARIVELApp.InventoryData.Yen.ToString();
		m_moneyLabelRed.text = string.Empty;
		m_expenseLabel.text = "0";

		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}

	//-------------------------------------
	//　ボタン
	//-------------------------------------
	public void OnBack()
	{
		Scenes.Change(ESceneID.eMAJIN_TOP);
	}
}
