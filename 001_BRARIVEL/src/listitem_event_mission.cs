/*
 * Fills an event achievement row in either its round or single layout, each showing the condition,
 * progress over threshold, a progress bar, a completion icon and a reward icon with its name and
 * count.
 */
using UnityEngine;

public class listitem_event_mission : UIBase
{

	public void Init(EventAchieveData data)
	{

		// IsRound is checked first, so data with both flags uses the round layout; data with
		// neither leaves the row untouched.
		if(data.IsRound)
		{
			SetRound(data);
		}
		else if(data.IsSingle)
		{
			SetSingle(data);
		}

	}

	public void SetSingle(EventAchieveData data)
	{
		GetScript<Transform>("single_mission").gameObject.SetActive(true);

		GetScript<UILabel>("label_mission_s").text = data.Condition;
		GetScript<UILabel>("label_01_s").text = data.Progress.ToString();
		GetScript<UILabel>("label_02_s").text = data.Threshold.ToString();
 		// Both layouts write the same Progress Bar_rank.
 		GetScript<UIProgressBar>("Progress Bar_rank").value = data.ProgressBarValue;
		GetScript<Transform>("icon_complete_s").gameObject.SetActive(data.IsCompleted);

		var reward = GetScript<Transform>("commonicon_in_s");
		// The reward icon is created under this layout's holder, then its Custody display is
		// turned off.
		var common = CommonIcon.CreateIcon(reward.transform, data.Reward);
		common.DispFlagOFF(CommonIcon.DispFlag.Custody);
		GetScript<UILabel>("label_01_name_s").text = data.Reward.Name;
		GetScript<UILabel>("label_02_Number_s").text = data.Reward.Count.ToString();
	}

	public void SetRound(EventAchieveData data)
	{
		GetScript<Transform>("round_mission").gameObject.SetActive(true);

		GetScript<UILabel>("label_mission_r").text = data.Condition;
		GetScript<UILabel>("label_01_r").text = data.Progress.ToString();
		GetScript<UILabel>("label_02_r").text = data.Threshold.ToString();
		GetScript<UIProgressBar>("Progress Bar_rank").value = data.ProgressBarValue;
		GetScript<Transform>("icon_complete_r").gameObject.SetActive(data.IsCompleted);

		var reward = GetScript<Transform>("commonicon_in_r");
		var common = CommonIcon.CreateIcon(reward.transform, data.Reward);
		common.DispFlagOFF(CommonIcon.DispFlag.Custody);
		GetScript<UILabel>("label_01_name_r").text = data.Reward.Name;
		GetScript<UILabel>("label_02_Number_r").text = data.Reward.Count.ToString();
	}
}
