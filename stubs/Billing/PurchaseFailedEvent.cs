// Stand-in for the billing plug-in's failed-purchase event and failure reasons.
namespace Unibill {
	public enum PurchaseFailureReason {
		UserCancelled,
		ItemUnavailable
	}

	public class PurchaseFailedEvent {
		public PurchasableItem PurchasedItem;
		public PurchaseFailureReason Reason;

		public PurchaseFailedEvent (PurchasableItem item, PurchaseFailureReason reason) {
			PurchasedItem = item;
			Reason = reason;
		}
	}
}
