/*
 * Stores a route type, area ID and stage number, and can build one preset on the ground route with
 * area 1 and stage 2.
 */
using UnityEngine;

public struct SAreaMap
{
	public GameDefine.ERosenType	rosenType;
	public int						areaID;
	public int						stageNum;

	public static SAreaMap CreateDummyData()
	{
		SAreaMap	temp;
		
		temp			= new SAreaMap();
		temp.rosenType	= GameDefine.ERosenType.ON_GROUND;

		temp.areaID		= 1;
		temp.stageNum	= 2;

		return(temp);
	}
}
