/*
 * Wraps the FoxPlugin analytics calls for logins, tutorials, purchases, gacha draws and SNS
 * actions. Each event name is built from the AnalyzeType table, indexed by eAnalyzeType, plus
 * details from the caller. SendAnalyzeStart starts the session and registers this GameObject as
 * the plugin's listener, and the other Send methods are meant to run after it.
 */
using UnityEngine;


//課金と遷移の定義用
public class BillingTrackingManager : MonoBehaviour{
	
	public readonly int PurchaseIOS_ID = 7529;
	public readonly int TutorialIOS_ID = 7530;
	public readonly int PurchaseANDROID_ID = 7531;
	public readonly int TutorialANDROID_ID = 7532;

	public readonly string JpCurrencyCode = "JPY";
	public readonly string PARAM_SKU = "PARAM_SKU";
	public readonly string PARAM_PRICE = "PARAM_PRICE";
	public readonly string PARAM_CURRENCY = "PARAM_CURRENCY";
	
	public enum eAnalyzeType
	{
		eLogin = 0,		//ログイン
		ePurchase,		//課金
		eTutorial,		//チュートリアル
		eGacha,			//ガチャ
		eCoffee,		//出奔
		eInvite,		//SNS招待
		eVisit,			//SNS訪問
	    eNum
	}
	public enum eSNSType
	{
		Twitter = 0,	//ツイッター
		Facebook,		//フェースブック
		Push,			//プッシュ
		eNum
	}

	
	/// <summary>
	/// Indexed by eAnalyzeType; the eNum slot maps to an empty string, so the table has exactly one
	/// entry per enum value.
	/// </summary>
	public readonly string[] AnalyzeType = 
	{
		"Login",
		"Purchase",
		"Tutorial",
		"Gacha",
		"Coffee",
		"Invite",
		"VisitSNS",
		string.Empty
	};
	
	/// <summary>
	/// Indexed by the type number given to SendUseGacha; index 0 is the fallback for numbers past
	/// the end.
	/// </summary>
	public readonly string[] GachaType =
	{
		"Unknown",
		"Tokutou",
		"Limit",
		"Limit",
		"ittou",
		"Normal"
	};

    public void SendAnalyzeStart()
    {
        FoxPlugin.sendConversion("default");
        FoxPlugin.sendStartSession();
        // The listener is passed by GameObject name, so this object's name is what the plugin uses
        // to reach it.
        FoxPlugin.setListenerGameObject(gameObject.name);
        FoxPlugin.checkVersionWithDelegate();
    }
    
    
	//----------------------アナライズ部　SendAnalyzeStartを送ってから実行
	public void SendLogin()
	{
        
		FoxPlugin.sendEvent( AnalyzeType[(int)eAnalyzeType.eLogin], null, null, 1 );
	}
	
	//チュートリアルパート終了
	public void SendTutorialEnd(string TutorialName)
	{
        
		// The event name is the tutorial prefix plus the part name, e.g. "Stage1" gives
		// "TutorialStage1".
		FoxPlugin.sendEvent( AnalyzeType[(int)eAnalyzeType.eTutorial] + TutorialName, TutorialName, TutorialName, 1 );
	}
	
	//チュートリアル全体終了
	public void SendTutorialAllEnd()
	{
        
		FoxPlugin.sendLtv(TutorialANDROID_ID);
	}

    public void SendPurchase( string Name, int CN, int Price )
	{
        
		// The item number doubles as the SKU; the price goes out both as a string parameter and as
		// the int argument of the purchase event.
		string skueValue = CN.ToString();
		
		FoxPlugin.addParameter( "_sku", skueValue );
		FoxPlugin.addParameter( "_currency", JpCurrencyCode );
		// 価格をパラメータに設定
		string pVal = Price.ToString();
		FoxPlugin.addParameter( "_price", pVal );
		FoxPlugin.sendLtv(PurchaseANDROID_ID);
		FoxPlugin.sendEventPurchase(AnalyzeType[(int)eAnalyzeType.ePurchase], null, null, null, skueValue, Name, Price, 1, JpCurrencyCode );
	}

	//初課金
	public void SendFirstPurchase()
	{
        
		FoxPlugin.sendEvent("FirstPurchase", null, null, 1 );
	}
	
	public void SendUseGacha(int Type, int Count)
	{
        
		// A type at or past the table length falls back to "Unknown"; e.g. Type 2 with Count 10
		// sends "Gacha2Limit10" with 10 as the count.
		string subType = GachaType[0];
		if(GachaType.Length > Type){
			subType = GachaType[Type];
		}
		
		FoxPlugin.sendEvent(AnalyzeType[(int)eAnalyzeType.eGacha] + Type.ToString() + subType + Count.ToString(), subType, subType, Count);
	}
	
	public void SendUseCoffee()
	{
        
		FoxPlugin.sendEvent( AnalyzeType[(int)eAnalyzeType.eCoffee], null, null, 1 );
	}
	
	public void SendInviteSNS( string SNSType )
	{
        
		FoxPlugin.sendEvent( AnalyzeType[(int)eAnalyzeType.eInvite] +  SNSType, SNSType, SNSType, 1 );
	}
	
	public void SendVisitSNS()
	{
        
		FoxPlugin.sendEvent(AnalyzeType[(int)eAnalyzeType.eVisit], null, null, 1 );
	}
	
	public void didLoadVersion( string result )//アップデート時に呼び出されるらしい
	{
	}

}
