using UnityEngine;

/// <summary>
/// The dealership's catalogue, one row per machine across the arrays, filled in the inspector.
/// "name_buy" and "name_sell" (name in any case) buy or sell the row's machine through DC.
/// </summary>
public class DealershipPanel : MonoBehaviour {

	// Set in the inspector: CheckConvertSave calls PerformAction on a panel that may never have
	// been shown.
	public DealershipController DC;
	public string[] names; // prefab names
	public string[] types; // "vehicle" or "implement"
	public string[] categories; // Trucks, Tractors or Combines for vehicles
	public float[] buy_prices;
	public float[] sell_prices;

	public void PerformAction(string action) {
		action = action.ToLower();
		int split = action.LastIndexOf('_');
		if(split < 0) return;
		string name = action.Substring(0, split);
		for(int i = 0; i < names.Length; i++) {
			if(names[i].ToLower().Equals(name)) {
				if(action.EndsWith("_buy")) DC.Purchase(types[i], categories[i], names[i], buy_prices[i]);
				if(action.EndsWith("_sell")) DC.Sell(types[i], name, sell_prices[i]);
				return;
			}
		}
	}
}
