using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PurchaseTests
{
	[Fact]
	public void StoreAnswersUnpaidUnlessTheTestPays()
	{
		Engine.Reset();
		IabPurchase bought = null; IabResult failed = null;
		System.Action<IabPurchase> ok = p => bought = p; System.Action<IabResult> ng = r => failed = r;
		IABReceiver.purchaseSucceededEvent += ok; IABReceiver.purchaseFailedEvent += ng;
		try
		{
			new GameObject("IABReceiver").AddComponent<IABReceiver>();
			IABPlugin.purchaseProduct("sephirah_100");
			for (int i = 0; i < 3; i++) Engine.Step();
			Assert.Null(bought);
			Assert.NotNull(failed);

			GoogleIAB.TestSucceedNextPurchase();
			IABPlugin.purchaseProduct("sephirah_100");
			for (int i = 0; i < 3; i++) Engine.Step();
			Assert.Equal("sephirah_100", bought.ProductId);
			Assert.Equal(IabPurchase.PurchaseStateKind.Purchased, bought.PurchaseState);
			Assert.False(string.IsNullOrEmpty(bought.PurchaseToken));
		}
		finally { IABReceiver.purchaseSucceededEvent -= ok; IABReceiver.purchaseFailedEvent -= ng; }
	}
}
