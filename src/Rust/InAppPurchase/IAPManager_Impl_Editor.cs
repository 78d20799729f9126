/*
 * Simulates a store without a real billing service. Prices are filled at once with a fixed "$0.99"
 * USD for every base product. Restores and purchases arm one shared countdown, which Update runs
 * down. When it expires, the pending restore and purchase complete: they fail or restore nothing
 * if AutoFailure_DEBUG is set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rust.InAppPurchase
{
	public class IAPManager_Impl_Editor : IAPManager_Impl
	{
		private bool m_performingRestore = false;
		private bool m_purchasing = false;
		/// <summary>
		/// Shared by restore and purchase: starting either one resets it, so a new request also
		/// delays any request already pending.
		/// </summary>
		private float m_timer = 0;
		private float m_transactionDelay = 1f;

		public IAPManager_Impl_Editor(float transactionDelay, bool autoFailure = false) : base(autoFailure)
		{
			m_transactionDelay = transactionDelay;
		}

		override public void Update(float deltaTime)
		{
			base.Update(deltaTime);

			// Example: with a delay of 2 and frames of 0.5 s, the timer reaches 0 on the fourth
			// Update, which completes whatever is flagged.
			if (m_timer > 0)
			{
				m_timer -= deltaTime; 

				if (m_timer <= 0f)
				{
					if (m_performingRestore)
					{
						RestoreComplete();

						m_performingRestore = false;
					}

					if (m_purchasing)
					{
						PurchaseComplete();

						m_purchasing = false;
					}
				}
			}
		}

		override public void Initialize(List<string> productIDs)
		{
			m_baseProductIDs.AddRange(productIDs);

			// m_productIDs gets prefixed copies, but the prices set in RequestProductData are
			// keyed by the unprefixed base IDs.
			m_productIDs.AddRange(m_baseProductIDs);
			for (int i = 0; i < m_productIDs.Count; ++i)
			{
				m_productIDs[i] = m_productIDs[i].Insert(0, IAPStrings.IOSProductIDPrefix);
			}

			// Must run after the lists are filled, because the base calls RequestProductData,
			// which reads m_baseProductIDs.
			base.Initialize(productIDs);
		}

		override public void RequestProductData(GetProductDataComplete callback)
		{
			m_receivedProductData = callback;

			foreach (string productID in m_baseProductIDs)
			{
				m_prices[productID] = new PriceInfo("$0.99", "USD");
			}
			
			// Answers synchronously, before RequestProductData returns.
			GetProductDataEventHandler();
		}

		void GetProductDataEventHandler()
		{
			if (m_receivedProductData != null)
			{
				m_receivedProductData(ProductPrices);
				// Cleared so that each stored callback is answered only once.
				m_receivedProductData = null;
			}
		}

		override public void RestorePurchases(RestorePurchasesComplete callback)
		{
			m_restorePurchaseComplete = callback;
			m_timer = m_transactionDelay;
			m_performingRestore = true;
		}

		void RestoreComplete()
		{
			if (m_restorePurchaseComplete != null)
			{
				// An empty string means nothing was restored; otherwise a fixed product ID is
				// reported.
				string productID = AutoFailure_DEBUG ? string.Empty : "com.dordato.portalpower.rockstar";
				m_restorePurchaseComplete(productID);
				m_restorePurchaseComplete = null;
			}
		}

		override public void PurchaseNonConsumable(string productID, object consumable, PurchaseSuccess success, PurchaseFailed failure)
		{
			base.PurchaseNonConsumable(productID, consumable, success, failure);

			m_timer = m_transactionDelay;
			m_purchasing = true;
		}

		override public void PurchaseConsumable(string productID, object consumable, PurchaseSuccess success, PurchaseFailed failure)
		{
			base.PurchaseConsumable(productID, consumable, success, failure);

			m_timer = m_transactionDelay;
			m_purchasing = true;
		}

		void PurchaseComplete()
		{
			if (AutoFailure_DEBUG)
			{
				if (m_purchaseFailure != null)
				{
					m_purchaseFailure("Purchase_Failed");
				}
			}
			else
			{
				if (m_purchaseSuccess != null)
				{
					m_purchaseSuccess(m_itemPurchased);				
				}
			}

			// Cleared after either outcome, so the next purchase must supply new callbacks.
			m_purchaseSuccess = null;
			m_purchaseFailure = null;
		}
	}
}
