/*
 * Connects the shared state to the Google billing plugin. Initialize prefixes the product IDs,
 * subscribes to the plugin's billing events and starts the plugin. Once billing is reported as
 * supported, product data is fetched, prices are cached and owned purchases are queued for
 * consumption. Until then every request arms one shared timer, and Update answers it on expiry
 * with failure, an empty restore or the current prices. Update also consumes owned consumables one
 * at a time, waiting for each result before starting the next.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Rust.InAppPurchase
{
	public class IAPManager_Impl_Google : IAPManager_Impl
	{
		/// <summary>
		/// Stays false until the plugin raises billingSupportedEvent; while it is false, requests
		/// take the timed fallback in Update.
		/// </summary>
		private bool m_googleBillingSupported = false;
		private bool m_googleRequestingData = false;
		private bool m_googlePurchasing = false;
		private bool m_googleRestoring = false;
		/// <summary>
		/// m_googleTryConsume marks m_currentPurchases as waiting to be processed, and
		/// m_googleConsuming is true while one consume call awaits its result, which holds back the
		/// next.
		/// </summary>
		private bool m_googleTryConsume = false;
		private bool m_googleConsuming = false;

		private float m_timer = 0f;
		private float m_googleTransactionDelay = 2f;

		/// <summary>
		/// Owned purchases copied after each product data fetch that returns a list, and processed
		/// from the end by UpdateConsumption.
		/// </summary>
		List<GooglePurchase> m_currentPurchases = new List<GooglePurchase>();

		public IAPManager_Impl_Google(float transactionDelay, bool autoFailure = false) : base(autoFailure)
		{
			m_googleTransactionDelay = transactionDelay;
		}

		~IAPManager_Impl_Google()
		{
			GoogleIABManager.purchaseSucceededEvent -= GooglePurchaseSucceeded;
		}

		override public void Update(float deltaTime)
		{
			base.Update(deltaTime);

			if (m_timer > 0)
			{
				m_timer -= deltaTime; 
			
				// Every flagged request is answered when the shared timer expires, so a purchase
				// and a data request pending together are answered on the same frame.
				if (m_timer <= 0f)
				{
					if (m_googlePurchasing)
					{
						if (m_purchaseFailure != null)
						{
							m_purchaseFailure("Purchase_Failed");
						}
						m_purchaseSuccess = null;
						m_purchaseFailure = null;

						m_googlePurchasing = false;
					}

					if (m_googleRestoring)
					{
						if (m_restorePurchaseComplete != null)
						{
							m_restorePurchaseComplete(string.Empty);
						}
						m_restorePurchaseComplete = null;

						m_googleRestoring = false;
					}

					if (m_googleRequestingData)
					{
						if (m_receivedProductData != null)
						{
							m_receivedProductData(ProductPrices);
						}
						m_receivedProductData = null;

						m_googleRequestingData = false;
					}
				}
			}

			// Runs every frame, whether or not the timer is active.
			UpdateConsumption();
		}

		void UpdateConsumption()
		{
			if (m_googleTryConsume && !m_googleConsuming)
			{
				// Walks backwards so that RemoveAt keeps the remaining indices valid. Purchases
				// that are not a purchased consumable are dropped. The first one that is gets
				// removed and consumed, and the early return leaves m_googleTryConsume set, so the
				// rest are handled after that consume finishes.
				for (int i = m_currentPurchases.Count - 1; i >= 0; --i)
				{
					GooglePurchase purchase = m_currentPurchases[i];

					foreach (string consumableProductID in IAPManager.Instance.ConsumablePurchases)
					{
						if (purchase.productId.Equals(consumableProductID) && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
						{
							m_currentPurchases.RemoveAt(i);
							ConsumeProduct(purchase.productId);
							return;
						}
					}

					m_currentPurchases.RemoveAt(i);
				}

				// Reached only once every queued purchase has been removed.
				m_googleTryConsume = false;
			}
		}

		override public void Initialize(List<string> productIDs)
		{
			m_baseProductIDs.AddRange(productIDs);

			m_productIDs.AddRange(m_baseProductIDs);
			// The prefixed IDs are the ones sent to the store.
			for (int i = 0; i < m_productIDs.Count; ++i)
			{
				m_productIDs[i] = m_productIDs[i].Insert(0, IAPStrings.GoogleProductIDPrefix);
			}

			// Product data is not requested here; OnBillingSupportedEvent requests it once the
			// plugin reports support.
			GoogleIABManager.billingSupportedEvent += OnBillingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
			GoogleIABManager.purchaseSucceededEvent += GooglePurchaseSucceeded;

			GoogleIAB.enableLogging(false);
			IAP.init(IAPStrings.GooglePublicKey);
		}

		void OnBillingSupportedEvent()
		{
			m_googleBillingSupported = true;

			RequestProductData(null);
		}
		
		void OnBillingNotSupportedEvent(string error)
		{
			m_googleBillingSupported = false;
		}

		/// <summary>
		/// Empty, so gaining focus does not refetch product data on this platform.
		/// </summary>
		override public void OnAppResume()
		{
		}

		override public void RequestProductData(GetProductDataComplete callback)
		{
			base.RequestProductData(callback);

			if (!m_googleBillingSupported)
			{
				m_googleRequestingData = true;
				m_timer = m_googleTransactionDelay;
				return;
			}

			// The prefixed list is passed for both ID arguments, and prices are keyed by the ID
			// the store returns for each product.
			IAP.requestProductData(m_productIDs.ToArray(), m_productIDs.ToArray(), ((productList) => 
			{
				if (productList != null)
				{
					foreach (IAPProduct product in productList)
					{
						string priceString = product.price;
						m_prices[product.productId] = new PriceInfo(priceString, product.currencyCode);	
					}

					// Set only when a product list arrives, which starts consumption of the owned
					// purchases copied below on the next Update.
					m_googleTryConsume = true;
					m_currentPurchases.Clear();
					m_currentPurchases.AddRange(IAP.androidPurchasedItems);
				}

				if (m_receivedProductData != null)
				{
					m_receivedProductData(ProductPrices);

					m_receivedProductData = null;	
				}
			}));
		}

		override public void RestorePurchases(RestorePurchasesComplete callback)
		{
			base.RestorePurchases(callback);

			if (!m_googleBillingSupported)
			{
				m_googleRestoring = true;
				m_timer = m_googleTransactionDelay;
				return;
			}

			bool responded = false;

			// Restore reuses the product data request and reads IAP.androidPurchasedItems inside
			// its callback.
			IAP.requestProductData(m_productIDs.ToArray(), m_productIDs.ToArray(), ((productList) => 
			{
				// Each owned purchase whose ID equals one of the prefixed IDs triggers its own
				// callback call, so the callback can run several times. An empty string is sent
				// once when nothing matched or nothing is owned.
				if (IAP.androidPurchasedItems.Count > 0)
				{
					foreach (GooglePurchase purchase in IAP.androidPurchasedItems)
					{
						foreach(string productID in m_productIDs)
						{
							if (purchase.productId.Equals(productID))
							{
								responded = true;
								m_restorePurchaseComplete(purchase.productId);
							}
						}
					}

					if (!responded)
					{
						m_restorePurchaseComplete(string.Empty);
					}
				}
				else
				{
					m_restorePurchaseComplete(string.Empty);
				}

				m_restorePurchaseComplete = null;
			}));
		}

		override public void PurchaseNonConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			base.PurchaseNonConsumable(productID, itemPurchased, success, failure);

			if (!m_googleBillingSupported)
			{
				m_googlePurchasing = true;
				m_timer = m_googleTransactionDelay;
				return;
			}

			string IAB_testing_prefix = IAPStrings.GoogleProductIDPrefix;
			
			// Callers pass base IDs, so the plugin is given the prefixed form.
			IAP.purchaseNonconsumableProduct(IAB_testing_prefix + productID, ((didSucceed, error) => 
			{
				if (didSucceed)
				{
					m_purchaseSuccess(m_itemPurchased);
				}
				else
				{
					// Matched case-insensitively: an error containing "Item Already Owned" yields
					// "NonConsumable_Already_Purchased".
					if (error.ToLower().Contains("item already owned"))
					{
						m_purchaseFailure("NonConsumable_Already_Purchased");
					}
					else
					{
						m_purchaseFailure("Purchase_Failed");
					}
				}

				m_purchaseSuccess = null;
				m_purchaseFailure = null;
			}));
		}

		/// <summary>
		/// Removing each handler before adding it leaves exactly one subscription, even when this
		/// is called repeatedly. m_googleConsuming blocks UpdateConsumption until a result handler
		/// clears it.
		/// </summary>
		void ConsumeProduct(string productID)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailure;
			GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccess;
			GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailure;

			m_googleConsuming = true;
			GoogleIAB.consumeProduct(productID);
		}

		/// <summary>
		/// Either result unsubscribes both handlers and releases UpdateConsumption for the next
		/// purchase; the consumed purchase is already off the list.
		/// </summary>
		void ConsumeSuccess(GooglePurchase purchase)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailure;
			
			m_googleConsuming = false;
		}

		void ConsumeFailure(string error)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailure;

			m_googleConsuming = false;
		}

		/// <summary>
		/// Consumes productID and then, on either outcome, starts the purchase stored in
		/// m_productID through PurchaseConsumable_Local.
		/// </summary>
		void ConsumeProductToPurchase(string productID)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccessToPurchase;
			GoogleIABManager.consumePurchaseSucceededEvent += ConsumeSuccessToPurchase;

			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailureToPurchase;
			GoogleIABManager.consumePurchaseFailedEvent += ConsumeFailureToPurchase;

			GoogleIAB.consumeProduct(productID);
		}

		void ConsumeSuccessToPurchase(GooglePurchase purchase)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccessToPurchase;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailureToPurchase;
	
			PurchaseConsumable_Local();
		}
		
		void ConsumeFailureToPurchase(string error)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= ConsumeSuccessToPurchase;
			GoogleIABManager.consumePurchaseFailedEvent -= ConsumeFailureToPurchase;

			//For now, let's try and perform it anyways...	
			PurchaseConsumable_Local();
		}

		override public void PurchaseConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			base.PurchaseConsumable(productID, itemPurchased, success, failure);

			if (!m_googleBillingSupported)
			{
				m_googlePurchasing = true;
				m_timer = m_googleTransactionDelay;
				return;
			}

			PurchaseConsumable_Local();
		}

		void PurchaseConsumable_Local()
		{
			string IAB_testing_prefix = IAPStrings.GoogleProductIDPrefix;
			// Uses the m_productID stored by the base PurchaseConsumable, prefixed the same way as
			// the non-consumable path.
			IAP.purchaseConsumableProduct(IAB_testing_prefix + m_productID, ((didSucceed, error) => 
			{
				if (didSucceed)
				{
					if (m_purchaseSuccess != null)
					{
						m_purchaseSuccess(m_itemPurchased);
					}
				}
				else
				{
					if (m_purchaseFailure != null)
					{
						m_purchaseFailure("Purchase_Failed");
					}
				}

				m_purchaseSuccess = null;
				m_purchaseFailure = null;
			}));
		}

		/// <summary>
		/// Raised by the plugin for a successful purchase. The product ID serves as both ID and
		/// name, and the purchase token as receipt. The price lookup succeeds only if m_prices
		/// holds that exact ID.
		/// </summary>
		void GooglePurchaseSucceeded(GooglePurchase purchase)
		{			
			HandlePurchaseSuccessTracking("GOOGLE", purchase.productId, purchase.productId, purchase.purchaseToken);
		}
	}
}
