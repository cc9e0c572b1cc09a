/*
 * Turns string callbacks into typed C# events for in-app billing. One persistent receiver object
 * is created on first use of the class, and its name is registered with IABPlugin. Each public
 * method takes one JSON or text string and works only when its static event has a subscriber. It
 * then parses the string with MiniJSON and fires the event with IabPurchase, IabSkuDetail or
 * IabResult objects. Parsing happens only on the path where it is needed, so with no subscriber
 * the string is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class IABReceiver : MonoBehaviour
{
	/// <summary>
	/// Holds the GameObject that won the race in Awake; a second receiver sees this set and
	/// destroys itself.
	/// </summary>
	private static GameObject instance;
	
	
	/// <summary>
	/// Runs once, before the class is first used. It reuses a receiver already in the scene, or
	/// else builds a root object named "IABReceiver". AddComponent then triggers Awake, which
	/// registers it.
	/// </summary>
	static IABReceiver()
	{
		var receiver = FindObjectOfType( typeof( IABReceiver ) ) as IABReceiver;
		if( receiver == null )
		{
			var receiverObject = new GameObject( "IABReceiver" );
			receiverObject.transform.parent = null;
			receiverObject.AddComponent<IABReceiver>();
		}
	}
	
	
	void Awake()
	{
		// Guards against duplicates, for example when a scene that also contains this component is
		// loaded again.
		if( instance != null )
		{
			Destroy( gameObject );
			return;
		}
		
		instance = gameObject;
		// Passes this object's name to IABPlugin, so the name and the method names here must stay
		// as they are.
		IABPlugin.setReceiver( gameObject.name );
		
		// this receiver lives for the lifetime of the game. It will live across scenes so logic describing what to do in response to messages
		// should not live here. Instead add an object to the scene in which you are concerned about IAB callbacks and in Awake add yourself to those events.
		DontDestroyOnLoad( gameObject );
	}

    static public event System.Action<bool> billingSupportedEvent;
    /// <summary>
    /// bool.Parse accepts only "true" or "false" in any letter case; any other text throws.
    /// </summary>
    public void billingSupported( string enabled )
    {
    	if( billingSupportedEvent != null )
        	billingSupportedEvent( bool.Parse( enabled ) );
    }
    
    
    // Deserializes the json and fires the purchaseSucceededEvent with the created object
    static public event System.Action<IabPurchase> purchaseSucceededEvent;
    public void purchaseSucceeded( string json )
    {
    	if( purchaseSucceededEvent != null )
        {  
            	// A result that is not a JSON object leaves both strings empty, and the event
            	// still fires with an IabPurchase built from empty strings.
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	string originalJson = string.Empty;
            	string signature = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "purchaseData" ) )
            			originalJson = dict["purchaseData"].ToString();
            		if( dict.ContainsKey( "signature" ) )
            			signature = dict["signature"].ToString();
            	}
            	
            	var iabPurchase = new IabPurchase( originalJson, signature );
            	purchaseSucceededEvent( iabPurchase );
            }
    }
    
	static public event System.Action<IabResult> purchaseFailedEvent;
	public void purchaseFailed( string json )
	{
		if( purchaseFailedEvent != null )
        {   
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	// -1000 marks a response code that was missing from the string or could not be
            	// read as an object.
            	var response = -1000;
            	string message = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "response" ) )
            			response = int.Parse( dict["response"].ToString() );
            		if( dict.ContainsKey( "message" ) )
            			message = dict["message"].ToString();
            	}  
            	purchaseFailedEvent( new IabResult( response, message ) );  
            }
	}

    static public event System.Action<IabSkuDetail[]> querySkuDetailsSucceededEvent;
	public void querySkuDetailsSucceeded( string json )
	{
		if( querySkuDetailsSucceededEvent != null )
        {   
            	var list = MiniJSON.Json.Deserialize( json ) as List<object>;
            	var skus = new List<IabSkuDetail>();
            	if( list != null )
            	{
	            	// Every element is expected to be a JSON object, since each is cast to
	            	// Dictionary<string,object> as the loop runs.
	            	foreach( Dictionary<string,object> dict in list )
	            		skus.Add( new IabSkuDetail( dict ) );
            	}
            
            // If the string is not a JSON array, subscribers get an empty array rather than null.
            querySkuDetailsSucceededEvent( skus.ToArray() );            
            }
	}
    
    
	static public event System.Action<IabResult> querySkuDetailsFailedEvent;
	public void querySkuDetailsFailed( string json )
	{
		if( querySkuDetailsFailedEvent != null )
        {   
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	int response = -1000;
            	string message = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "response" ) )
            			response = int.Parse( dict["response"].ToString() );
            		if( dict.ContainsKey( "message" ) )
            			message = dict["message"].ToString();
            	}  
            	querySkuDetailsFailedEvent( new IabResult( response, message ) );  
            }
	}


    static public event System.Action<IabPurchase[]> queryInventorySucceededEvent;
    public void queryInventorySucceeded( string json )
    {
    	if( queryInventorySucceededEvent != null )
        {   
            	var list = MiniJSON.Json.Deserialize( json ) as List<object>;
            	var purchases = new List<IabPurchase>();
            	if( list != null )
            	{
	            	// Each element must be a JSON object or null; a null element still adds a
	            	// purchase with empty strings.
	            	foreach( Dictionary<string,object> dict in list )
	            	{
	            		string originalJson = string.Empty;
	            		string signature = string.Empty;
	            		if( dict != null )
	            		{
	            			if( dict.ContainsKey( "purchaseData" ) )
	            				originalJson = dict["purchaseData"].ToString();
	            			if( dict.ContainsKey( "signature" ) )
	            				signature = dict["signature"].ToString();
	            		}
	            		
	            		purchases.Add( new IabPurchase( originalJson, signature ) );
	            	}
            	}
            	
            	// The array keeps the JSON order, and an unparsable string yields an empty array.
            	queryInventorySucceededEvent( purchases.ToArray() );            
            }
    }
    
	static public event System.Action<IabResult> queryInventoryFailedEvent;
	public void queryInventoryFailed( string json )
	{
		if( queryInventoryFailedEvent != null )
        {   
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	int response = -1000;
            	string message = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "response" ) )
            			response = int.Parse( dict["response"].ToString() );
            		if( dict.ContainsKey( "message" ) )
            			message = dict["message"].ToString();
            	}  
            	queryInventoryFailedEvent( new IabResult( response, message ) );  
            }
	}


    static public event System.Action<IabPurchase> consumePurchaseSucceededEvent;
    public void consumePurchaseSucceeded( string json )
    {
    	// Consumption uses the same purchaseData/signature layout as purchaseSucceeded and hands
    	// back the consumed purchase.
    	if( consumePurchaseSucceededEvent != null )
        {  
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	string originalJson = string.Empty;
            	string signature = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "purchaseData" ) )
            			originalJson = dict["purchaseData"].ToString();
            		if( dict.ContainsKey( "signature" ) )
            			signature = dict["signature"].ToString();
            	}
            	
            	var iabPurchase = new IabPurchase( originalJson, signature );
            	consumePurchaseSucceededEvent( iabPurchase );
            }
    }
    
	
	static public event System.Action<IabResult> consumePurchaseFailedEvent;
	public void consumePurchaseFailed( string json )
	{
		if( consumePurchaseFailedEvent != null )
        {   
            	var dict = MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
            	// Uses the same -1000 default and response/message keys as the other failure
            	// callbacks.
            	int response = -1000;
            	string message = string.Empty;
            	if( dict != null )
            	{
            		if( dict.ContainsKey( "response" ) )
            			response = int.Parse( dict["response"].ToString() );
            		if( dict.ContainsKey( "message" ) )
            			message = dict["message"].ToString();
            	}   
            	consumePurchaseFailedEvent( new IabResult( response, message ) ); 
            }
	}

}
