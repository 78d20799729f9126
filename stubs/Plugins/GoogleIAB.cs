// Stand-in for the Prime31 Google In-App Billing plugin (GoogleIAB, GoogleIABManager, IAP, IAPProduct,
// GooglePurchase). Nothing is paid: billing reports itself supported, a product query gives back the products
// asked for with no price (none is known), nothing is owned (restore finds nothing, consume fails) and every
// purchase fails with an error string. Only a test's own IAP.TestPurchaseResult = true makes a purchase succeed.
// A world reset clears it and the events.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;
	public string purchaseToken;
}

public class IAPProduct
{
	public string productId;
	public string price;
	public string currencyCode;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	static GoogleIABManager()
	{
		UnityEngine.Engine.WorldReset += () => { billingSupportedEvent = null; billingNotSupportedEvent = null; purchaseSucceededEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; };
	}

	internal static void OnBillingSupported()
	{
		billingSupportedEvent?.Invoke();
	}

	internal static void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		purchaseSucceededEvent?.Invoke(purchase);
	}

	internal static void OnConsumePurchaseFailed(string error)
	{
		consumePurchaseFailedEvent?.Invoke(error);
	}
}

public static class GoogleIAB
{
	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.OnConsumePurchaseFailed("Item not owned: " + sku);
	}
}

public static class IAP
{
	public static bool TestPurchaseResult;

	static IAP()
	{
		UnityEngine.Engine.WorldReset += () => TestPurchaseResult = false;
	}

	public static List<GooglePurchase> androidPurchasedItems { get; } = new List<GooglePurchase>();

	public static void init(string androidPublicKey)
	{
		GoogleIABManager.OnBillingSupported();
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string sku in androidSkus)
			products.Add(new IAPProduct { productId = sku });
		completionHandler(products);
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	static void Purchase(string productId, Action<bool, string> completionHandler)
	{
		if (!TestPurchaseResult)
		{
			completionHandler(false, "Purchase failed: billing unavailable, nothing paid");
			return;
		}
		GoogleIABManager.OnPurchaseSucceeded(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, purchaseToken = "test-purchase-token" });
		completionHandler(true, null);
	}
}
