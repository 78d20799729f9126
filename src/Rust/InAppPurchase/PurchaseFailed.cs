namespace Rust.InAppPurchase
{
	/// <summary>
	/// Receives an error key such as "Purchase_Failed" or "NonConsumable_Already_Purchased".
	/// </summary>
	public delegate void PurchaseFailed(string errorMessage);
}
