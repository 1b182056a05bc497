/*
 * Passes each app-store answer, which AppStore delivers by SendMessage, on to locks under Locks'
 * own message name, along with the sku or error text. locks must be set, by EventListenerSetLocks
 * or in the scene, before any answer arrives.
 */
using UnityEngine;

/// <summary>
/// Turns each answer of the app store into the matching message to the Locks object.
/// </summary>
public class AirplaneStoreKitEventListener : MonoBehaviour {

	public GameObject locks;

	public void EventListenerSetLocks (GameObject locksObject) {
		locks = locksObject;
	}

	public void storePurchaseSucceeded (string sku) {
		locks.SendMessage("PurchaseSuccessful", sku);
	}

	public void storePurchaseCancelled (string error) {
		locks.SendMessage("PurchaseCancelled", error);
	}

	public void storePurchaseFailed (string error) {
		locks.SendMessage("PurchaseFailed", error);
	}

	public void storeBillingUnsupported () {
		locks.SendMessage("InAppPurchasesUnsupported");
	}

	/// <summary>
	/// A restore sends one of these per owned sku, then storeRestoreFinished.
	/// </summary>
	public void storeRestored (string sku) {
		locks.SendMessage("PurchaseRestored", sku);
	}

	public void storeRestoreFinished () {
		locks.SendMessage("RestoreFinished");
	}

	public void storeRestoreFailed (string error) {
		locks.SendMessage("RestoreFailed");
	}
}
