// Stand-in for Prime31's billing (IAP over Google Play billing): lists the products asked for; every purchase fails unpaid unless a test sets it paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class IAPProduct
	{
		public string productId;
		public string title;
		public string price;
		public string currencyCode;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;

		internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	}

	public static class IAP
	{
		/// <summary>Set only by a test: purchases then succeed. Nothing in the game, the start or the stand-ins sets it.</summary>
		public static bool StandInPaid;

		/// <summary>The billing service answers a frame later, as a connecting service does after the game's Start.</summary>
		public static void init(string androidPublicKey)
		{
			Engine.Record("Billing", "init");
			Engine.RunOnMainThread(() => Engine.RunOnMainThread(GoogleIABManager.RaiseBillingSupported));
		}

		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			Engine.Record("Billing", "requestProductData " + string.Join(",", androidSkus ?? new string[0]));
			var products = new List<IAPProduct>();
			foreach (var sku in androidSkus ?? new string[0])
				products.Add(new IAPProduct { productId = sku, title = sku, price = "$0.99", currencyCode = "USD" });
			Engine.RunOnMainThread(() => completionHandler(products));
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
		{
			bool paid = StandInPaid;
			Engine.Record("Billing", "purchaseConsumableProduct " + productId + (paid ? " paid" : " unpaid"));
			Engine.RunOnMainThread(() => completionHandler(paid, paid ? null : "unpaid (billing stand-in)"));
		}
	}
}
