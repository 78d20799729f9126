namespace Rust.InAppPurchase
{
	/// <summary>
	/// Store settings. The product ids in the code are already full store ids, and prices, purchases
	/// and restores are matched against them unchanged, so both prefixes are empty. No public key is
	/// set here.
	/// </summary>
	public static class IAPStrings
	{
		public const string IOSProductIDPrefix = "";
		public const string GoogleProductIDPrefix = "";
		public const string GooglePublicKey = "";
	}
}
