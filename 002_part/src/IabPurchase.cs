/*
 * Holds one purchase record built from its raw JSON and signature. It keeps both strings as given
 * and copies known fields out of the parsed object.
 */
using UnityEngine;
using System.Collections.Generic;

public class IabPurchase
{
	public enum PurchaseStateKind
	{
		Purchased = 0,
		Canceled = 1,
		Refunded = 2
	}
	
	/// <summary>
	/// Keys that are absent leave their properties at the default: null for strings, 0 for
	/// PurchaseTime and Purchased for PurchaseState.
	/// </summary>
	public IabPurchase( string json, string signature )
	{
		OriginalJson = json;
		Signature = signature;
		
		// If json is not a JSON object, only OriginalJson and Signature are set.
		var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
		if( dict != null )
		{
			if( dict.ContainsKey( "packageName" ) )
				PackageName = dict["packageName"].ToString();
			if( dict.ContainsKey( "orderId" ) )
				OrderId = dict["orderId"].ToString();
			if( dict.ContainsKey( "productId" ) )
				ProductId = dict["productId"].ToString();
			if( dict.ContainsKey( "purchaseTime" ) )
				PurchaseTime = long.Parse( dict["purchaseTime"].ToString() );
			if( dict.ContainsKey( "purchaseState" ) )
				PurchaseState = (PurchaseStateKind)( int.Parse( dict["purchaseState"].ToString() ) );
			if( dict.ContainsKey( "developerPayload" ) )
				DeveloperPayload = dict["developerPayload"].ToString();
			
			//purchaseToken used to be "token", not sure if both are valid
			if( dict.ContainsKey( "purchaseToken" ) )
				PurchaseToken = dict["purchaseToken"].ToString();
			// This is read second, so when both keys are present "token" wins.
			if( dict.ContainsKey( "token" ) )
				PurchaseToken = dict["token"].ToString();
		}
	}

	public string OriginalJson { get; private set; }
	public string Signature { get; private set; }
	public string PackageName { get; private set; }
	public string OrderId { get; private set; }
	public string ProductId { get; private set; }
	public string DeveloperPayload { get; private set; }
	public string PurchaseToken { get; private set; }

    public long PurchaseTime { get; private set; }
    public PurchaseStateKind PurchaseState { get; private set; }

	public override string ToString()
	{
		// Prints only the two source strings and none of the parsed fields.
		return "json=" + OriginalJson + " signature=" + Signature;
	}

}
