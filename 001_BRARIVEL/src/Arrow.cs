/*
 * Wraps one GameObject, read through Obj, alongside enums for arrow type and direction.
 */
using UnityEngine;

public class Arrow
{
	public enum eArrowType
	{
		ARROW,
		LINE,
		MAX
	}

	public enum eArrowDir
	{
		NORMAL,
		INVERSE,
		MAX
	}

	private GameObject m_obj;
	
	public GameObject Obj
	{
		get { return this.m_obj; }
	}

	public Arrow(GameObject obj)
	{
		this.m_obj = obj;
	}
}
