/*
 * When a tokumu mission CN has been set as the next point, Start places a pointer icon under
 * anime/TutorialPoint_in, but only on an object whose Tokumu quest CN matches. The static state is
 * read only in Start, so it must be set before the objects are created.
 */
using UnityEngine;

/// <summary>
/// チュートリアル：ホームのボタン管理
/// </summary>
public class TutorialHomeTokumuIconManager : UIBase
{
	private static bool bPoint;
	private static int NextPoint;
	public static void SetNextPoint( int nextPoint )
	{
		NextPoint = nextPoint;
		bPoint    = true;
	}

	public static void ClearNextPoint()
	{
		bPoint = false;
	}

	void Start()
	{
		// ポイントを更新
		if ( bPoint == false )
		{
			return;
		}
		var tokumu = gameObject.GetComponent<Tokumu>();
		if ( tokumu == null )
		{
			return;
		}
		if ( tokumu.MissionInfo.MstQuestInfo.CN == NextPoint )
		{
			InstantiatePrefab( gameObject.transform.FindChild( "anime/TutorialPoint_in" ).gameObject, "TutorialNextPointTokumuIcon" );
		}
	}
}
