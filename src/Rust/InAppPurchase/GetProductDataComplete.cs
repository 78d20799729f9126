using System.Collections.Generic;

namespace Rust.InAppPurchase
{
	/// <summary>
	/// Receives the store prices, keyed by product id.
	/// </summary>
	public delegate void GetProductDataComplete(Dictionary<string, PriceInfo> productData);
}
