/*
 * Keeps the banners and a bargain-sale flag from the latest purchase response. Set has to be
 * called first; BannerPath then gives the path of the first banner whose open and close window
 * holds the current server time, or an empty string.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.Net;

public static class PurchaseData {
	public static bool IsBargainSale { get; private set; }
	static ResPurchase.Banner[] banners;
	public static string BannerPath {
		get {
			ResPurchase.Banner b = GetCurrentBanner();
			if(b == null) return string.Empty;
			return b.PATH;
		}
	}

	public static void Set(ResPurchase purchase) {
		// A null response or null list leaves the previous banners and flag unchanged.
		if(purchase == null) return;
		if(purchase.LIST == null) return;

		banners = purchase.BANNER;
		// True when any list entry has ICON_SUB equal to 1.
		IsBargainSale = Array.Find(purchase.LIST, delegate(ResPurchase.List obj)
		                              {
			return obj.ICON_SUB == 1;
		}) != null;
	}

	static ResPurchase.Banner GetCurrentBanner() {
		if(banners == null) return null;
		return Array.Find(banners, delegate(ResPurchase.Banner obj) {
			DateTime dt;
			// An empty OPEN or CLOSE leaves that side of the window open, while an unparsable date
			// excludes the banner.
			if(! string.IsNullOrEmpty(obj.OPEN)) {
				if(! DateTime.TryParse(obj.OPEN, out dt)) return false;
				if(NetworkManager.ServerTime.DateTime < dt) return false;
			}

			if(! string.IsNullOrEmpty(obj.CLOSE)) {
				if(! DateTime.TryParse(obj.CLOSE, out dt)) return false;
				if(NetworkManager.ServerTime.DateTime > dt) return false;
			}

			return true;
		});
	}
}
