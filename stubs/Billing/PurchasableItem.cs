// Stand-in for the billing plug-in's PurchasableItem (plain: an id and a name).
public class PurchasableItem {
	public string Id;
	public string name;

	public PurchasableItem (string id, string name) {
		Id = id;
		this.name = name;
	}
}
