namespace Rust.InAppPurchase
{
	/// <summary>
	/// Receives the object that was handed in with the purchase request.
	/// </summary>
	public delegate void PurchaseSuccess(object itemPurchased);
}
