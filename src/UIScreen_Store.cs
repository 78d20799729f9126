/*
 * Runs the in-app store screen. Start chooses a category filter, takes any cached prices from
 * IAPManager and requests fresh product data. Refresh rebuilds the grid of item panels from
 * StoreData, filtered by category and priced from ProductData. Purchases and restores go through
 * IAPManager callbacks, which show and hide the player bar's message panels and then call Refresh
 * again. ProductData being null is what marks the store as having no data yet. StoreData's
 * collection-registered event also triggers Refresh from Start until OnDestroy unsubscribes.
 */
using Rust.InAppPurchase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class UIScreen_Store : Rust.UI.UIScreen
{
	public GridLayoutGroup Grid;
	public RectTransform Banner;
	public GameObject NoStoreData;
	
	/// <summary>
	/// This counts failed product-data requests. It is never reset, so the three retries are shared
	/// across the life of the screen.
	/// </summary>
	int Tries = 0;
	bool m_usingIAPManager = false;

	List<StoreItemPanel> CreatedObjects = new List<StoreItemPanel>();
	StoreItemData.ECategory Filter = StoreItemData.ECategory.Cash;

	/// <summary>
	/// This holds only the last non-consumable being bought, so that AlreadyOwned can grant it.
	/// </summary>
	StoreItemPanel PurchasingProduct;
	
	public Button[] FilterButtons = new Button[4];
	
	Dictionary<string, PriceInfo> ProductData;

	private bool HasStoreData
	{
		get { return ProductData != null; }
	}

	protected override IEnumerator Start()
	{
		SingletonMonoBehaviour<IAPManager>.RequestInstance();
		StoreData.Instance.OnCollectionRegistered += Refresh;

		// StoreParams is a one-shot request that is cleared below. Without a recognised value, the
		// filter saved from the last visit is used, falling back to Cash.
		if (SingletonMonoBehaviour<GameData>.Instance.StoreParams == "CASH")
		{
			Filter = StoreItemData.ECategory.Cash;
		}
		else if (SingletonMonoBehaviour<GameData>.Instance.StoreParams == "EPISODES")
		{
			Filter = StoreItemData.ECategory.Episodes;
		}
		else if (SingletonMonoBehaviour<GameData>.Instance.StoreParams == "PACKS")
		{
			Filter = StoreItemData.ECategory.Pack;
		}
		else
		{
			Filter = (StoreItemData.ECategory) PlayerPrefs.GetInt("StoreFilter", (int) Filter);
		}

		PlayerPrefs.SetInt("StoreFilter", (int) Filter);
		SingletonMonoBehaviour<GameData>.Instance.StoreParams = string.Empty;
		
		ProductData = SingletonMonoBehaviour<IAPManager>.Instance.ProductPrices;

		Refresh();
		Refresh();
		TryRequestProductData();

		RequestPlayerBar();

		yield return base.Start();
	}

	public void TryRequestProductData()
	{
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.ShowMessage("GETTING STORE DATA");
		}

		// IAPManager calls GetProductDataComplete with the result. If that result is null, the
		// request is scheduled again.
		m_usingIAPManager = true;
		SingletonMonoBehaviour<IAPManager>.Instance.RequestProductData(GetProductDataComplete);
	}

	public void ErrorRequestProductData()
	{
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.Hide();
		}
		
		Debug.Log("Could not get product data");
		m_usingIAPManager = false;
	}

	public void GetProductDataComplete(Dictionary<string, PriceInfo> productData)
	{
		if (productData == null)
		{
			// A null result is retried after one second up to three times, making four requests at
			// most before the error path hides the message band.
			if (Tries < 3)
			{
				Tries++;
				Invoke("TryRequestProductData", 1.0f);
			}
			else
			{
				ErrorRequestProductData();
			}
			return;
		}

		ProductData = productData;
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.Hide();
		}
		
		m_usingIAPManager = false;
		Refresh();
	}

	public void OnEnable()
	{
	}

	void RequestPlayerBar()
	{
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Show(1);
		}
		else
		{
			Invoke("RequestPlayerBar", 1.0f);
		}
	}

	private void OnDestroy()
	{
		StoreData.Instance.OnCollectionRegistered -= Refresh;
	}

	public void OnSetFilter(string cat)
	{
		OnSetFilter((StoreItemData.ECategory) Enum.Parse(typeof(StoreItemData.ECategory), cat));
	}

	public void OnSetFilter(StoreItemData.ECategory cat)
	{
		Filter = cat;
		PlayerPrefs.SetInt("StoreFilter", (int) Filter);

		Refresh();
	}

	void Refresh()
	{
		// Until prices arrive, both the grid and the no-data notice stay hidden, so a loading
		// state is not shown as an empty store.
		if (!HasStoreData)
		{
			if (NoStoreData != null)
			{
				NoStoreData.SetActive(false);
			}
			if (Grid != null)
			{
				Grid.gameObject.SetActive(false);
			}
			return;
		}

		if (NoStoreData != null)
		{
			// The no-data notice appears only when prices exist but StoreData has no collections.
			NoStoreData.SetActive(StoreData.Instance.Collections.Count == 0);
		}

		Grid.gameObject.SetActive(true);
		
		if (Grid != null)
		{
			// Every panel made by the previous Refresh, including a banner clone, is destroyed
			// first so that repeated refreshes do not stack copies.
			foreach (StoreItemPanel panel in CreatedObjects)
			{
				if (panel != null)
				{
					Destroy(panel.gameObject);
				}
			}

			CreatedObjects.Clear();

			foreach (StoreDataCollection collection in StoreData.Instance.Collections)
			{
				foreach (StoreItemPanel panel in collection.Items)
				{
					// An item is shown when the filter is None, when its category matches the
					// filter, or when its own category is None. This means uncategorised items
					// appear under every filter.
					if (Filter != StoreItemData.ECategory.None && panel.StoreItemData.Category != Filter && panel.StoreItemData.Category != StoreItemData.ECategory.None)
					{
						continue;
					}

					GameObject go = Instantiate(panel.gameObject);
					if (go != null)
					{
						go.transform.SetParent(Grid.transform);
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;

						StoreItemPanel itemPanel = go.GetComponent<StoreItemPanel>();
						if (itemPanel != null && ProductData != null)
						{
							PriceInfo info = null;
							// Price info and the back-reference to this screen are set only for
							// products that IAPManager reported. Other panels are still shown
							// without them.
							if (ProductData.TryGetValue(itemPanel.ProductID, out info))
							{
								itemPanel.PriceInfo = info;
								itemPanel.StoreScreen = this;
							}
						}
						CreatedObjects.Add(itemPanel);
					}
				}
			}
		}

		if (Banner != null)
		{
			GameObject panel = StoreData.Instance.Banner();
			if (panel != null)
			{
				GameObject go = Instantiate(panel);
				if (go != null)
				{
					// The banner clone takes the placeholder's parent and position, and the
					// placeholder is hidden. When StoreData supplies no banner, the placeholder
					// itself stays visible.
					go.transform.SetParent(Banner.transform.parent);
					go.transform.localPosition = Banner.transform.localPosition;
					go.transform.localScale = Vector3.one;

					StoreItemPanel itemPanel = go.GetComponent<StoreItemPanel>();
					if (itemPanel != null)
					{
						CreatedObjects.Add(itemPanel);
					}

					Banner.gameObject.SetActive(false);
				}
				else
				{
					Banner.gameObject.SetActive(true);
				}
			}
			else
			{
				Banner.gameObject.SetActive(true);
			}
		}

		for (int i = 0; i < FilterButtons.Length; ++i)
		{
			Button button = FilterButtons[i];
			int iFilter = (int) Filter; 
			// The button whose index equals the filter's enum value is disabled to mark the
			// current category, so the order of FilterButtons must follow the enum's numeric
			// values. For example, a filter value of 2 disables button 2.
			button.interactable = (i != iFilter);
		}
	}

	public void TryPurchaseItem(StoreItemPanel panel)
	{
		m_usingIAPManager = true;
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.ShowMessage("PURCHASING");
			Game.Instance().IsPurchasing = true;
		}

		if (panel.StoreItemData != null)
		{
			if (panel.StoreItemData.IsConsumable)
			{
				// Consumables and non-consumables go through separate IAPManager calls. Both pass
				// the panel back to PurchaseSuccess, and only the non-consumable branch records it
				// for the already-owned path.
				SingletonMonoBehaviour<IAPManager>.Instance.PurchaseConsumable(panel.StoreItemData.ProductID, panel, PurchaseSuccess, PurchaseFailed);
			}
			else
			{
				PurchasingProduct = panel;
				SingletonMonoBehaviour<IAPManager>.Instance.PurchaseNonConsumable(panel.StoreItemData.ProductID, panel, PurchaseSuccess, PurchaseFailed);
			}
		}
	}

	void PurchaseSuccess(object itemPurchased)
	{
		Game.Instance().IsPurchasing = false;

		// Items are granted through the panel's OnPurchaseCompleted, so a callback object that is
		// not a StoreItemPanel grants nothing.
		if (itemPurchased is StoreItemPanel)
		{
			(itemPurchased as StoreItemPanel).OnPurchaseCompleted();
		}
		else
		{
			Debug.LogError("Store Item purchased but items not granted");
		}

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.Hide();
		}

		m_usingIAPManager = false;

		Refresh();
	}

	void AlreadyOwned()
	{
		PurchaseSuccess(PurchasingProduct);
	}

	void PurchaseFailed(string errorMessage)
	{
		// For an item already owned, the OK dialog runs AlreadyOwned, which goes through the
		// success path and grants the remembered panel. IsPurchasing stays set until then.
		if (errorMessage.Equals("NonConsumable_Already_Purchased"))
		{
			UIPlayerBar.Instance.MessagePanel_Ok.ShowMessage("ITEM ALREADY OWNED.", "OK", AlreadyOwned);
		}
		else
		{
			Game.Instance().IsPurchasing = false;
		
			if (UIPlayerBar.Instance != null)
			{
				UIPlayerBar.Instance.MessagePanel_Band.Hide();
				UIPlayerBar.Instance.MessagePanel_Ok.ShowMessage("PURCHASE FAILED. PLEASE TRY AGAIN LATER.", "OK");
			}
		}

		m_usingIAPManager = false;
	}

	public void RestorePurchases()
	{
		m_usingIAPManager = true;

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.ShowMessage("RESTORING PURCHASES");
		}

		SingletonMonoBehaviour<IAPManager>.Instance.RestorePurchases(RestorePurchasesComplete);
		// This is a 20-second fallback, so the restore finishes even if no product callbacks
		// arrive.
		Invoke("RestorePurchasesCompleted", 20.0f);
	}

	/// <summary>
	/// This runs once per restored product and completes every matching non-consumable panel on
	/// screen. It then restarts a 2-second timer, so RestorePurchasesCompleted fires 2 seconds
	/// after the last product arrives.
	/// </summary>
	void RestorePurchasesComplete(string productId)
	{
		foreach (StoreItemPanel panel in CreatedObjects)
		{
			if (panel != null 
				&& panel.ProductID == productId
				&& !panel.StoreItemData.IsConsumable)
			{
				panel.OnPurchaseCompleted();
			}
		}
		
		if (IsInvoking("RestorePurchasesCompleted"))
		{
			CancelInvoke("RestorePurchasesCompleted");
		}
		Invoke("RestorePurchasesCompleted", 2.0f);
	}

	void RestorePurchasesCompleted()
	{
		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.MessagePanel_Band.Hide();
		}

		// The restored flag is saved to player data so that it persists.
		SingletonMonoBehaviour<GameData>.Instance.PlayerData.RestoredPurchases = true;
		SingletonMonoBehaviour<GameData>.Instance.Save();

		m_usingIAPManager = false;

		Refresh();
	}
}
