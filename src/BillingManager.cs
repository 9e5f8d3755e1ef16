/*
 * Wraps an in-app purchase plugin behind static methods that all read one scene instance, so
 * nothing may be called before Awake has run. Awake stores the instance and initialises the plugin
 * with the Android licence key. Start subscribes to the billing-supported event, which requests
 * product data. That request's callback fills the shared product list and sets isAvailable. The
 * getters search that list, and Purchase is refused until isAvailable is true or while the
 * interval check holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;
using System.Linq;

public class BillingManager : MonoBehaviour 
{
	
	// does not affect IAP plugin constants
	private const float MIN_TRANSACTION_INTERVAL = 2f;
	
	[SerializeField]
	private string[] _productIds;
	[SerializeField]
	private bool _debugMode;
	
	/// <summary>
	/// Reading this property has a side effect: when now minus lastTransactionTime is under 2
	/// seconds it returns true and moves lastTransactionTime to now. Example: last 10.0, a call at
	/// 11.0 is rejected and last becomes 11.0, so a call at 12.5 is rejected too. Unscaled time
	/// keeps the check working while Time.timeScale is 0.
	/// </summary>
	static bool isWithinMinTransactionInterval
	{
		get 
		{
			bool isWithin = Time.unscaledTime - lastTransactionTime < MIN_TRANSACTION_INTERVAL;
			if(isWithin) lastTransactionTime = Time.unscaledTime;
			return isWithin;
		}
	}
	
	static BillingManager _instance;
	static public bool isAvailable = false;
	static List<IAPProduct> productsList = new List<IAPProduct>();
	static float lastTransactionTime = 0f;

	[SerializeField]
	private string _licenceKeyAndroid = "YOUR_ANDROID_LICENSE_KEY";
	
	private static Action<List<IAPProduct>> onProductsReceived;
	
	// ------------------------- MonoBehaviour functions -------------------------
	void Awake()
	{
		_instance = this;
		
		// pass along license key
		IAP.init(_licenceKeyAndroid);
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
	}
	
	void Start()
	{
		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
	}
	
	// ------------------------- Billing functions -------------------------
	static void BillingSupportedEvent()
	{
		if(_instance._debugMode) Debug.Log("BillingManager:BillingSupportedEvent()");
		
		RequestProductData();
	}
	
	static void RequestProductData()
	{
		// The same id array is passed for both platform id lists. The callback replaces
		// productsList, and isAvailable becomes true only when at least one product came back.
		IAP.requestProductData(_instance._productIds, _instance._productIds, 
			delegate(List<IAPProduct> outProductsList)
			{
				if(_instance._debugMode) 
				{
					Debug.Log("BillingManager:RequestProductData - outProductsList.Count:" + outProductsList.Count);
					Utils.logObject( outProductsList );
				}
				
				productsList = outProductsList;
				isAvailable = outProductsList!=null && outProductsList.Count > 0;
			});
	}
	
	/// <summary>
	/// Linear search by exact id. An unknown id, or a list not yet received, is logged and yields
	/// an empty string; the title and currency getters below follow the same pattern.
	/// </summary>
	static public string GetProductPriceString(string productId)
	{
		foreach(IAPProduct product in productsList)
		{
			if(product.productId == productId) return product.price;
		}
		
		Debug.Log(string.Format("BillingManager:GetProductPriceString - Product ID not found: {0}", productId));
		
		return string.Empty;
	}
	
	static public string GetProductTitle(string productId)
	{
		foreach(IAPProduct product in productsList)
		{
			if(product.productId == productId) return product.title;
		}
		
		Debug.Log(string.Format("BillingManager:GetProductTitle - Product ID not found: {0}", productId));
		
		return string.Empty;
	}
	
	static public string GetProductCurrencyCode(string productId)
	{
		foreach(IAPProduct product in productsList)
		{
			if(product.productId == productId) return product.currencyCode;
		}
		
		Debug.Log(string.Format("BillingManager:GetProductCurrencyCode - Product ID not found: {0}", productId));
		
		return string.Empty;
	}
	
	static bool CheckCanBuy()
	{
		if(!isAvailable)
		{
			Debug.Log("BillingManager:CheckCanBuy - Billing not availale, cancel transaction.");
			return false;
		}
		
		// Evaluated only once billing is available, since the check above returns first.
		if(isWithinMinTransactionInterval)
		{
			Debug.Log("BillingManager:CheckCanBuy - Transaction requests are too close in between! This can be caused by double clicking a buy button, or hack.");
			return false;
		}
		
		return true;
	}
	
	static public void Purchase(string productId, UnityEngine.Events.UnityAction onSucceed, UnityEngine.Events.UnityAction onFailed = null)
	{
		if(_instance._debugMode) Debug.Log(string.Format("BillingManager:Purchase({0},{1},{2})", productId, onSucceed, onFailed));
		
		// check valid ( billing is available and product can be purchased now )
		if(!CheckCanBuy())
		{
			if(onFailed!=null) onFailed();
			return;
		}

		// show activity indicator while purchasing
		Handheld.StartActivityIndicator();
		
		// onSucceed runs only from this callback on success; onFailed, when given, runs on a
		// plugin error or when CheckCanBuy refuses.
		IAP.purchaseConsumableProduct(productId, delegate(bool didSucceed, string error)
			{
				if(_instance._debugMode) Debug.Log(string.Format("BillingManager:Purchase - productId={0}, didSucceed={1}", productId, didSucceed));
				
				if(didSucceed)
				{
					onSucceed();
				}
				else
				{
					Debug.Log("BillingManager:Purchase - Error: " + error);
					
					if(onFailed!=null) onFailed();
				}
			});
		
		// stop activity indicator
		Handheld.StopActivityIndicator();
	}
}
