// Stand-in for the billing plug-in's Unibiller (plain: ready with no products; a purchase completes only when a test completes it).
using System;
using System.Collections.Generic;

public static class Unibiller {
	public static event Action<UnibillState> onBillerReady;
	public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseComplete;

	public static PurchasableItem[] AllConsumablePurchasableItems = new PurchasableItem[0];

	static Dictionary<string, int> counts = new Dictionary<string, int>();

	public static void Initialise (object config) {
		AllConsumablePurchasableItems = new PurchasableItem[0];
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static void clearTransactions () {
		counts.Clear();
	}

	public static int GetPurchaseCount (PurchasableItem item) {
		int n;
		return counts.TryGetValue(item.Id, out n) ? n : 0;
	}

	// For tests: the store reports a completed purchase.
	public static void CompletePurchaseForTest (string id) {
		int n;
		counts.TryGetValue(id, out n);
		counts[id] = n + 1;
		if (onPurchaseComplete != null) onPurchaseComplete(new PurchasableItem(id, id));
	}

	// For tests: the store reports a failed purchase.
	public static void FailPurchaseForTest (string id, Unibill.PurchaseFailureReason reason) {
		if (onPurchaseFailed != null) onPurchaseFailed(new Unibill.PurchaseFailedEvent(new PurchasableItem(id, id), reason));
	}

	// For the host: a new start forgets the old handlers and purchases.
	public static void Reset () {
		onBillerReady = null;
		onPurchaseFailed = null;
		onPurchaseComplete = null;
		counts.Clear();
		AllConsumablePurchasableItems = new PurchasableItem[0];
	}
}
