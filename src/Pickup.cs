using UnityEngine;

/// <summary>
/// Base pickup allowing for enabling and disabling the pickup
///   Pickup can still respond to MonoBehaviour messages though.
/// </summary>
public class Pickup : MonoBehaviour {

	// Destroy the pickup
	void OnDestructible() {
		// call this if we are a destructible object
		ActivatePickup();
	}

	// look for death if we are an enemy
	void OnDeath() {
		// this is if we are dying
		ActivatePickup();
	}

	/// <summary>
	/// Pickup activated, perform appropriate actions
	/// </summary>
	public virtual void ActivatePickup() {
		// Base pickups only log. Subclasses override this to grant their reward, and it runs for
		// both the destructible and the death message.
		Debug.Log("Picked Up");
	}

	/// <summary>
	/// Enables the pickup object
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Disables the pickup object
	/// </summary>
	public void Disable() {
		// Deactivates the whole GameObject, so the pickup stops getting Update and most other
		// MonoBehaviour messages until Enable is called.
		gameObject.SetActive(false);
	}
}
