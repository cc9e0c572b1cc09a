/*
 * Init activates the plate object at the chosen colour's index and records that colour. It does
 * not deactivate the other plates.
 */
using UnityEngine;

public class BattleUIHostPlate : MonoBehaviour {
	
	public enum EHostPlate{
		eBLUE,
		eYELLOW,
		ePURPLE,
	    eGREEN
	}

	private EHostPlate m_hostPlate = EHostPlate.eBLUE;

    [SerializeField]
    public GameObject[] m_plateObject;
    
    /// <summary>
	/// ホストプレート初期化.
	/// </summary>
	/// <param name="plate">Plate.</param>
	public void Init( EHostPlate plate )
	{
        m_plateObject[(int)plate].SetActive(true);
		m_hostPlate = plate;
	}
}
