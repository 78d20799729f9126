/*
 * Gives the game one persistent entry point for in-app purchases and forwards each call to a
 * platform implementation. Start always creates the Google implementation and hands it the full
 * product list. Update then drives that implementation's timers every frame with unscaled time.
 * Until Start has run the implementation is null, so each request answers at once with a fallback:
 * null prices, an empty restore result or a "Purchase_Failed" failure.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rust.InAppPurchase
{
	public class PriceInfo
	{
		public string m_price = string.Empty;
		public string m_currencyCode = string.Empty;

		public PriceInfo()
		{
		}

		public PriceInfo(string price, string currencyCode)
		{
			m_price = price;
			m_currencyCode = currencyCode;
		}
	}

	public class IAPManager : SingletonMonoBehaviour<IAPManager>
	{
		/// <summary>
		/// Set in the Inspector and handed to the implementation's constructor in Start, which
		/// stores it as AutoFailure_DEBUG.
		/// </summary>
		[SerializeField]
		private bool m_autoFailureDEBUG = false;

		private IAPManager_Impl m_managerImpl = null;

		[SerializeField]
		private float m_transactionDelay = 2f; //Wait this long between buy request and calling the success/failure callback

		/// <summary>
		/// Becomes the Google implementation's wait used while billing is unsupported: after this
		/// many unscaled seconds, pending requests are answered with failure or empty results.
		/// </summary>
		[SerializeField]
		private float m_googlePurchaseDelay = 2f; //Wait this long between buy request and calling the success/failure callback

		/// <summary>
		/// Product IDs that the Google implementation consumes when it finds them among owned
		/// purchases. They are compared exactly, without any prefix, against the store's purchase
		/// IDs, and each also appears in the list built in Start.
		/// </summary>
		private List<string> m_consumablePurchases = new List<string>
		{
			"com.welnetix.fearthewalkingdead.stacksofcash",
			"com.welnetix.fearthewalkingdead.atmmachine",
			"com.welnetix.fearthewalkingdead.truckload"
		};

		/// <summary>
		/// Null until Start creates the implementation, and that null is what RequestProductData
		/// passes to its callback in that case.
		/// </summary>
		public Dictionary<string, PriceInfo> ProductPrices
		{
			get
			{
				if (m_managerImpl != null)
				{
					return m_managerImpl.ProductPrices;
				}
				
				return null;
			}
		}

		public List<string> ConsumablePurchases
		{
			get
			{
				return m_consumablePurchases;
			}
		}

		#region monobehaviour overrides
		protected override void Awake()
		{
			base.Awake();
			
			// Keeps the manager, and with it the implementation's cached prices and pending
			// callbacks, alive across scene loads.
			DontDestroyOnLoad(gameObject);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			Destroy(gameObject);
		}
		#endregion

		// Use this for initialization
		void Start()
		{
			// Created in Start rather than Awake, so calls made before the first Start frame take
			// the fallback branches below.
			m_managerImpl = new IAPManager_Impl_Google(m_googlePurchaseDelay, m_autoFailureDEBUG);

			// Unprefixed IDs: the implementation adds the platform prefix itself when it builds
			// its store request list.
			List<string> productIDs = new List<string>
			{
				"com.welnetix.fearthewalkingdead.stacksofcash",
				"com.welnetix.fearthewalkingdead.atmmachine",
				"com.welnetix.fearthewalkingdead.truckload",
				"com.welnetix.fearthewalkingdead.episode2",
				"com.welnetix.fearthewalkingdead.episode3",
				"com.welnetix.fearthewalkingdead.s02e01",
				"com.welnetix.fearthewalkingdead.s02e02",
				"com.welnetix.fearthewalkingdead.s02e03",
				"com.welnetix.fearthewalkingdead.s02e04",
				"com.welnetix.fearthewalkingdead.s02e05",
				"com.welnetix.fearthewalkingdead.strandpack",
				"com.welnetix.fearthewalkingdead.danielpack",
				"com.welnetix.fearthewalkingdead.chrispack",
				"com.welnetix.fearthewalkingdead.redneckpack",
				"com.welnetix.fearthewalkingdead.westernpack",
				"com.welnetix.fearthewalkingdead.germanpack",
				"com.welnetix.fearthewalkingdead.longbowpack",
				"com.welnetix.fearthewalkingdead.heavymetalpack",
				"com.welnetix.fearthewalkingdead.minigunpack",
				"com.welnetix.fearthewalkingdead.flamethrowerpack",
				"com.welnetix.fearthewalkingdead.dualwieldingpack",
				"com.welnetix.fearthewalkingdead.aliciapack",
				"com.welnetix.fearthewalkingdead.ofeliapack",
				"com.welnetix.fearthewalkingdead.survivalpack_iblood_srage",
				"com.welnetix.fearthewalkingdead.cartel_member",
				"com.welnetix.fearthewalkingdead.supply_pack",
				"com.welnetix.fearthewalkingdead.veteran",
				"com.welnetix.fearthewalkingdead.m60",
				"com.welnetix.fearthewalkingdead.femaleofficer",
				"com.welnetix.fearthewalkingdead.specopspack",
				"com.welnetix.fearthewalkingdead.bikerpack",
				"com.welnetix.fearthewalkingdead.silencedsmgpack",
				"com.welnetix.fearthewalkingdead.removeads"
			};

			if (m_managerImpl != null)
			{
				m_managerImpl.Initialize(productIDs);
			}
		}

		//iOS specific, but doesn't really do anything (just doesn't crash on this platform/FireOS)
		void OnApplicationFocus(bool hasFocus)
		{
			if (hasFocus)
			{
				if (m_managerImpl != null)
				{
					m_managerImpl.OnAppResume();
				}
			}
		}

		// Update is called once per frame
		void Update()
		{
			if (m_managerImpl != null)
			{
				// Unscaled time keeps the implementation's delay timers running even while
				// Time.timeScale is zero.
				m_managerImpl.Update(Time.unscaledDeltaTime);
			}
		}

		public void RequestProductData(GetProductDataComplete callback)
		{
			if (m_managerImpl != null)
			{
				m_managerImpl.RequestProductData(callback);
			}
			else if (callback != null)
			{
				// ProductPrices is null here, because there is no implementation to read from.
				callback(ProductPrices);
			}
		}

		public void RestorePurchases(RestorePurchasesComplete callback)
		{
			if (m_managerImpl != null)
			{
				m_managerImpl.RestorePurchases(callback);
			}
			else if (callback != null)
			{
				// An empty string tells the callback that nothing was restored.
				callback(string.Empty);
			}
		}

		/// <summary>
		/// itemPurchased is handed back unchanged to success on completion, while failure receives
		/// a string key such as "Purchase_Failed".
		/// </summary>
		public void PurchaseNonConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			if (m_managerImpl != null)
			{
				m_managerImpl.PurchaseNonConsumable(productID, itemPurchased, success, failure);
			}
			else if (failure != null)
			{
				failure("Purchase_Failed");
			}
		}

		public void PurchaseConsumable(string productID, object itemPurchased, PurchaseSuccess success, PurchaseFailed failure)
		{
			if (m_managerImpl != null)
			{
				m_managerImpl.PurchaseConsumable(productID, itemPurchased, success, failure);
			}
			else if (failure != null)
			{
				failure("Purchase_Failed");
			}
		}
	}
}
