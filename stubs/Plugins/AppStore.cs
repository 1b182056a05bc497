// Stand-in for the app store (billing): a plain stand-in that answers unpaid. A purchase ends
// cancelled and a restore finds nothing, unless a test's own call to Own says the store owns a sku.
// Answers go to the listener object by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public static class AppStore {
	static readonly List<string> owned = new List<string>();

	public static void Purchase (string sku, GameObject listener) {
		if (owned.Contains(sku)) listener.SendMessage("storePurchaseSucceeded", sku);
		else listener.SendMessage("storePurchaseCancelled", "User cancelled");
	}

	public static void RestorePurchases (GameObject listener) {
		foreach (string sku in owned.ToArray()) listener.SendMessage("storeRestored", sku);
		listener.SendMessage("storeRestoreFinished");
	}

	// Only tests call these.
	public static void Own (string sku) { if (!owned.Contains(sku)) owned.Add(sku); }
	public static void Reset () { owned.Clear(); }
}
