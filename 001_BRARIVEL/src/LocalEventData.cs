/*
 * Keeps three per-event counters for clears, failures and entries in local save data under the
 * keys 0, 1 and 2, saving after every assignment.
 */
using UnityEngine;

public class LocalEventData : LocalSaveData {
	public LocalEventData(string url) : base(url) { }
	
	public int ClearCount
	{
		get{
			// Storage is loaded at most once per instance, on the first get or set of any counter;
			// later accesses use the values already held.
			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}  
			return GetInt(_ClearCountKey);

		}
		set
		{

			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}
			Set (_ClearCountKey, value);
			Save (); 
		}
	}
	
	public int FailureCount
	{
		get{
			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}  
			return GetInt(_FailureCountKey);

		}
		set
		{

			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}
			Set (_FailureCountKey, value);
			Save (); 
		}
	}
	
	public int EntryCount
	{
		get{
			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}  
			return GetInt(_EntryCountKey);

		}
		set
		{

			if(bLoaded == false){
				Load ();
				bLoaded = true;
			}
			Set (_EntryCountKey, value);
			Save (); 
		}
	}
	
	private static readonly string _ClearCountKey = "0";
	private static readonly string _FailureCountKey = "1";
	private static readonly string _EntryCountKey = "2";
	
	private bool bLoaded = false;
}
