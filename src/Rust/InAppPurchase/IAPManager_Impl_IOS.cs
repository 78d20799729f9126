/*
 * Platform implementation that adds nothing to the base, with debug auto-failure off.
 */
using UnityEngine;

namespace Rust.InAppPurchase
{
	public class IAPManager_Impl_IOS : IAPManager_Impl
	{
		public IAPManager_Impl_IOS() : base(false)
		{

		}
	}
}
