namespace Rust.InAppPurchase
{
	/// <summary>
	/// Called once per restored product id, or once with an empty id when nothing was restored.
	/// </summary>
	public delegate void RestorePurchasesComplete(string productId);
}
