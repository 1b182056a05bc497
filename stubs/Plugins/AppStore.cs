// Stand-in for the app store (billing): a plain stand-in that answers unpaid. A purchase ends
// cancelled and a restore finds nothing, unless a test's own call to Own says the store owns a sku,
// to Fail makes purchases and restores fail with an error text, or to Unsupported says billing is
// unsupported.
// Answers go to the listener object by SendMessage.
using System.Collections.Generic;
using UnityEngine;

public static class AppStore {
	static readonly List<string> owned = new List<string>();
	static string failure;
	static bool unsupported;

	public static void Purchase (string sku, GameObject listener) {
		if (unsupported) listener.SendMessage("storeBillingUnsupported");
		else if (failure != null) listener.SendMessage("storePurchaseFailed", failure);
		else if (owned.Contains(sku)) listener.SendMessage("storePurchaseSucceeded", sku);
		else listener.SendMessage("storePurchaseCancelled", "User cancelled");
	}

	public static void RestorePurchases (GameObject listener) {
		if (failure != null) {
			listener.SendMessage("storeRestoreFailed", failure);
			return;
		}
		foreach (string sku in owned.ToArray()) listener.SendMessage("storeRestored", sku);
		listener.SendMessage("storeRestoreFinished");
	}

	// Only tests call these.
	public static void Own (string sku) { if (!owned.Contains(sku)) owned.Add(sku); }
	public static void Fail (string error) { failure = error; }
	public static void Unsupported () { unsupported = true; }
	public static void Reset () { owned.Clear(); failure = null; unsupported = false; }
}
