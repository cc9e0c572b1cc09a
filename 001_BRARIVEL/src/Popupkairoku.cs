/*
 * Calls the base PopupYN Init with null first and third arguments, the yes callback second, and
 * false.
 */
using System;
using UnityEngine;

public class Popupkairoku : PopupYN {
	
	public void Init(System.Action didTapYes)
	{
		Init (null, didTapYes, null,false);
	}
}
