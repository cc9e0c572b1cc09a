/*
 * Turns the gap between a local and an overall average level into a correction value.
 * GetContCorrection builds five threshold and correction pairs from PhotonDataBase's coop
 * parameters. It subtracts the total average from the local one and returns the correction of the
 * first pair whose threshold the gap falls under, else the last pair's.
 */
using UnityEngine;

public static class CoopUtil
{
	// そのtotal平均レベルから見て、手元の戦力は何段階優っているか

	public static int GetContCorrection(float totalLvAverage, float localLvAverage)
	{
        ContCorrectionParam[] th_correction = new ContCorrectionParam[]{
            new ContCorrectionParam(PhotonDataBase.GetInst().CoopParam.COOP_CONT_TH_05, PhotonDataBase.GetInst().CoopParam.COOP_CONT_CORRECTION_06),
            new ContCorrectionParam(PhotonDataBase.GetInst().CoopParam.COOP_CONT_TH_04, PhotonDataBase.GetInst().CoopParam.COOP_CONT_CORRECTION_05),
            new ContCorrectionParam(PhotonDataBase.GetInst().CoopParam.COOP_CONT_TH_03, PhotonDataBase.GetInst().CoopParam.COOP_CONT_CORRECTION_04),
            new ContCorrectionParam(PhotonDataBase.GetInst().CoopParam.COOP_CONT_TH_02, PhotonDataBase.GetInst().CoopParam.COOP_CONT_CORRECTION_02),
            new ContCorrectionParam(PhotonDataBase.GetInst().CoopParam.COOP_CONT_TH_01, PhotonDataBase.GetInst().CoopParam.COOP_CONT_CORRECTION_01),
        };
		
        float lvAvrYoyueLevel = localLvAverage - totalLvAverage;

		int i = 0;
		foreach(ContCorrectionParam data in th_correction)
		{
			// Negative thresholds need the gap strictly below them, while zero or positive ones
			// also stop on equality: a gap of 2 stops at a threshold of 2, but a gap of -2 does
			// not stop at -2.
			if(data.threshold < 0)
			{
				if(lvAvrYoyueLevel < data.threshold )	// つよい
					break;
			}
			else
			{
                if (lvAvrYoyueLevel <= data.threshold)	// つよい
					break;
			}

			i++;
		}

		// If no pair stops the loop, i reaches 5 and is clamped to the last pair.
		if(i >= th_correction.Length)
			i = th_correction.Length-1;
		
		return th_correction[i].correction;
	}
}

/// <summary>
/// Holds one threshold and the correction GetContCorrection returns when it stops there.
/// </summary>
public class ContCorrectionParam
{
    public ContCorrectionParam(int threshold, int correction)
    {
        this.threshold = threshold;
        this.correction = correction;
    }
    public int threshold;
    public int correction;
}
