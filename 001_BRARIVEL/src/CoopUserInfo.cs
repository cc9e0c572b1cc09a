/*
 * Sets the text of the UILabel that GetScript returns to a fixed string, skipping a null player or
 * a missing label.
 */
using UnityEngine;
using BradeRel.Unity;
using BRARIVEL.Net.Classes;
using Ionic.Zlib;

public class CoopUserInfo : UIBase
{
	void SetData(PhotonPlayer player)
	{
		if(player == null)
			return;

		UILabel label = GetScript<UILabel>("");

		if(label)
			label.text = "hogepiyo";
	}
}
