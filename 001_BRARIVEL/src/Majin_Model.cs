using UnityEngine;
using BRARIVEL;

/// <summary>
/// Demon model of the step-up draw: builds the demon in the UI layer, then plays the given motion.
/// </summary>
public class Majin_Model : MajinModelCtrl
{
	public void Initialize(int motion, DemonData demon)
	{
		PlayMajinParts(demon, "2DUI", true, true, () =>
		{
			PlayAnim((EMajinMotionType)motion);
		});
	}
}
