/*
 * Holds the state that every platform implementation shares: product ID lists, cached prices, and
 * the callbacks and item for the one request of each kind in progress. The virtual request methods
 * only record the caller's callbacks, and subclasses complete the request later and clear them. A
 * new request of the same kind replaces the stored callbacks. Successful purchases are also
 * reported to analytics through GameEventManager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rust.InAppPurchase
{
	public class IAPManager_Impl
	{
		protected object m_itemPurchased = null;

		protected string m_productID = string.Empty;

		/// <summary>
		/// Filled by subclass Initialize with prefixed copies of m_baseProductIDs; subclasses key
		/// m_prices by either form.
		/// </summary>
		protected List<string> m_productIDs = new List<string>();

		protected List<string> m_baseProductIDs = new List<string>();

		protected GetProductDataComplete m_receivedProductData = null;
		protected Dictionary<string, PriceInfo> m_prices = new Dictionary<string, PriceInfo>();

		protected PurchaseSuccess m_purchaseSuccess = null;
		protected PurchaseFailed m_purchaseFailure = null;

		protected RestorePurchasesComplete m_restorePurchaseComplete = null;

		public Dictionary<string, PriceInfo> ProductPrices
		{
			get
			{
				return m_prices;
			}
		}

		public bool AutoFailure_DEBUG { get; protected set; }

		public IAPManager_Impl(bool autoFailure = false)
		{
			AutoFailure_DEBUG = autoFailure;
		}

		virtual public void Update(float deltaTime)
		{

		}

		/// <summary>
		/// Calls the virtual RequestProductData, so the subclass override runs; a null callback
		/// only refreshes the cache.
		/// </summary>
		virtual public void Initialize(List<string> productIDs)
		{
			RequestProductData(null);
		}

		virtual public void OnAppResume()
		{
			RequestProductData(null);
		}

		virtual public void RequestProductData(GetProductDataComplete callback)
		{
			m_receivedProductData = callback;
		}

		virtual public void RestorePurchases(RestorePurchasesComplete callback)
		{
			m_restorePurchaseComplete = callback;
		}

		virtual public void PurchaseNonConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			m_productID = productID;
			m_itemPurchased = itemPurchased;

			m_purchaseSuccess = success;
			m_purchaseFailure = failure;
		}

		virtual public void PurchaseConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			m_productID = productID;
			m_itemPurchased = itemPurchased;

			m_purchaseSuccess = success;
			m_purchaseFailure = failure;
		}

		virtual protected void HandlePurchaseSuccessTracking(string serverName, string productId, string productName, string receipt, string countryCode = "")
		{
			AnalyticBusinessEventData purchaseData = new AnalyticBusinessEventData();

			purchaseData.CartType = "store_screen";
			purchaseData.ItemType = productName;
			purchaseData.ItemId = productId;
			purchaseData.Receipt = receipt;

			// Amount and Currency are filled only when a price is cached under this exact
			// productId; otherwise they keep their defaults.
			if (m_prices.ContainsKey(productId))
			{
				float fPrice = 0;
				// Example: "0.99" parses and becomes 99 after the truncating cast, while a string
				// with a currency symbol such as "$0.99" fails to parse, so Amount stays unset but
				// Currency is still copied.
				if (float.TryParse(m_prices[productId].m_price, out fPrice))
				{
					int iPrice = (int) (fPrice * 100); //this needs to be sent in cents!
					
					purchaseData.Amount = iPrice;
				}
				
				purchaseData.Currency = m_prices[productId].m_currencyCode;
			}

			GameEventManager.Instance.SendGameEvent(GameEventType.Analytics_IAP, purchaseData);
		}
	}
}
