/*
 * Holds the highlight colours that PopupOKMajinBuildup applies to a changed level and to changed
 * stats.
 */
using UnityEngine;

public class PopupOKMajin : MonoBehaviour
{
	public Color ColorLevel = new Color(0f, 1f, 0.047f, 1f);
	public Color ColorLevelEffect = new Color(0f, 0f, 0f, 0.84f);
	public Color ColorStatus = new Color(0f, 1f, 0.047f, 1f);
}
