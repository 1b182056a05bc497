using UnityEngine;

/// <summary>
/// Sits on the Locks object and hands Locks' purchase and restore requests to the app store; the
/// store answers to the Locks object, where AirplaneStoreKitEventListener picks the answers up.
/// </summary>
public class AirplaneStoreKitManager : MonoBehaviour {

	public GameObject locks;
	public bool fullGamePurchased;

	public void ManagerSetLocks (GameObject locksObject) {
		locks = locksObject;
	}

	// Locks tells its object whenever the full game becomes bought (or is reset).
	public void FullGamePurchased (bool purchased) {
		fullGamePurchased = purchased;
	}

	public void Purchase (string sku) {
		AppStore.Purchase(sku, locks);
	}

	public void RestorePurchases () {
		AppStore.RestorePurchases(locks);
	}
}
