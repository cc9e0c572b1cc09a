/*
 * Wraps the Partytrack tracking calls in static methods. StartTracking opens the session with the
 * stored app id and key. Custom events go out as the integer value of a TrackingKind.
 * SendBattleEvent maps a quest and section pair to a TrackingKind through a table that the static
 * constructor builds once, and payment details pass straight through.
 */
using System.Collections;

public static class PartyTrackManager
{
	const int AppID = 0;
	const string AppKey = "YOUR_PARTYTRACK_APP_KEY";

	static Hashtable battleTrackingTable;

	static PartyTrackManager()
	{
		Hashtable table = new Hashtable();
		table.Add( "1,3", TrackingKind.battle_000_001 );
		table.Add( "1,6", TrackingKind.battle_000_002 );
		table.Add( "2,4", TrackingKind.battle_001_001 );
		table.Add( "2,6", TrackingKind.battle_001_002 );
		table.Add( "3,2", TrackingKind.battle_002_001 );
		table.Add( "3,4", TrackingKind.battle_002_002 );
		table.Add( "4,2", TrackingKind.battle_003_001 );
		table.Add( "4,5", TrackingKind.battle_003_002 );
		table.Add( "4,8", TrackingKind.battle_003_003 );
		table.Add( "4,11", TrackingKind.battle_003_004 );
		battleTrackingTable = table;
	}

	public static void StartTracking()
	{
		Partytrack.start( AppID, AppKey );
	}

	public static void SendCustomEvent(TrackingKind tk)
	{
		Partytrack.sendEvent( (int)tk );
	}

	public static void SendBattleEvent(int quest, int section)
	{
		// The key is "quest,section", so quest 4 and section 8 give "4,8", which maps to
		// battle_003_003. A pair not in the table, such as 1,4, sends nothing.
		string key = string.Format( "{0},{1}", quest, section );
		if(battleTrackingTable.ContainsKey( key )) {
			// The table stores boxed TrackingKind values. Each is unboxed as int and cast back
			// before sending.
			SendCustomEvent( (TrackingKind)(int)battleTrackingTable[key] );
		}
	}

	public static void SendPaymentEvent(string itemName, int itemNum, string itemPriceCurrency, int itemPrice)
	{
		Partytrack.sendPayment( itemName, itemNum, itemPriceCurrency, itemPrice );
	}
}
