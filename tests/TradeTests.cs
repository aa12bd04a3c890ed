// Trading and keeping livestock, the dealership and buying a field, through the start.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TradeTests {
	// Where the livestock trailer stands in the yard (LivestockYard) and in the barn's AnimalTrigger.
	static Vector3 yard = new Vector3(-25, 0.5f, 60);
	static Vector3 barn_gate = new Vector3(-40, 0.5f, 45);

	// A new game with the livestock trailer bought and hitched to the F250's gooseneck hitch, the player driving.
	static Session Hitched () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership", "press gooseneck_lst_buy", "walk F250", "press VehicleEnter");
		Transform truck = GameObject.Find("F250").transform;
		Transform ball = truck.GetComponent<TruckControls>().gooseneck_hitch.transform;
		Vector3 hitch = GameObject.Find("gooseneck_lst").GetComponent<ImplementController>().GetHitchPosition().position;
		// Backing up to the trailer from the lot takes ~1500 frames whose distance follows the wall clock
		// (LevelController's timeScale), so the truck is set where the player backs it: ball under the hitch.
		truck.position = truck.position + (hitch - ball.position);
		Play.Run(s, "frames 10", "press AttachImplement");
		Assert.Equal(GameObject.Find("gooseneck_lst"), s.LCS.implement_attached);
		return s;
	}

	// The truck pulls the trailer to stand at the place, the truck heading that way (degrees): set as
	// driven, for the same reason; the hitch joint carries the trailer in the next physics step.
	static void Tow (Session s, Vector3 place, float heading) {
		Transform truck = GameObject.Find("F250").transform;
		Transform lst = GameObject.Find("gooseneck_lst").transform;
		Vector3 rel = Quaternion.Inverse(truck.rotation) * (lst.position - truck.position);
		truck.rotation = Quaternion.Euler(0, heading, 0);
		truck.position = place - truck.rotation * rel;
		Play.Run(s, "frames 3");
	}

	// Buys n of an animal in the yard and unloads them into the barn.
	static void Stock (Session s, string buy, int n) {
		Tow(s, yard, 270);
		for (int i = 0; i < n; i++) Play.Run(s, "press " + buy);
		Tow(s, barn_gate, 180);
		Play.Run(s, "press UnloadAnimals");
	}

	static TrailerControls Trailer () {
		return GameObject.Find("gooseneck_lst").GetComponent<TrailerControls>();
	}

	static float Money (Session s) {
		return s.LCS.player_money;
	}

	// A livestock menu line, "Cows  count  growth  feed%", as words.
	static string[] Label (Session s, string name) {
		return Play.Screen(s)["label " + name].Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void TradeLivestock () {
		Session s = Hitched();
		Tow(s, yard, 270);
		Assert.True(Play.Shown(s, "buttons", "BuyCow") && Play.Shown(s, "buttons", "SellAnimals"));
		float money = Money(s);
		Play.Run(s, "press BuyCow", "press BuyCow");
		Assert.Equal(money - 1000, Money(s));
		Assert.Equal("20", Play.Screen(s)["label LabelStorage"]);
		Assert.Contains("Can't Mix Animal Types", Play.Run(s, "press BuySheep"));
		Assert.Equal(money - 1000, Money(s));

		Tow(s, barn_gate, 180);
		Assert.False(Play.Shown(s, "buttons", "BuyCow"));
		Play.Run(s, "press UnloadAnimals");
		Assert.Equal(2, s.LCS.lsc.cows.Count);
		Assert.Equal("0", Play.Screen(s)["label LabelStorage"]);
		Play.Run(s, "press LoadCow");
		Assert.Single(s.LCS.lsc.cows);
		Assert.Single(Trailer().animals);

		Play.Run(s, "frames 60");
		float weight = Trailer().animals[0].weight;
		Assert.True(weight > 500);
		Tow(s, yard, 270);
		money = Money(s);
		Play.Run(s, "press SellAnimals");
		Assert.Equal(money + (weight - 500) * 1.5f + 500, Money(s), 2);
		Assert.Empty(Trailer().animals);
		Assert.Equal(0, Trailer().animal_type);

		// Unhitched in the yard, then hitched to the grain wagon in the lot: no trade buttons for it.
		Play.Run(s, "press ActionButton", "press DetachImplement");
		Transform truck = GameObject.Find("F250").transform;
		GameObject wagon = GameObject.Find("grain_wagon");
		truck.position += wagon.GetComponent<ImplementController>().GetHitchPosition().position - truck.GetComponent<TruckControls>().hitch.transform.position;
		Play.Run(s, "frames 10", "press AttachImplement");
		Assert.Same(wagon, s.LCS.implement_attached);
		Assert.False(Play.Shown(s, "buttons", "BuyCow") || Play.Shown(s, "buttons", "SellAnimals"));
	}

	// Trailer holds 10 head, the barn 60 sheep; what the barn refuses stays on the trailer; a load is never mixed.
	[Fact]
	public void LivestockCapsAndMixing () {
		Session s = Hitched();
		Stock(s, "BuyCow", 1);
		Tow(s, yard, 270);
		for (int i = 0; i < 10; i++) Play.Run(s, "press BuySheep");
		float money = Money(s);
		Assert.Contains("Can't Load More Animals", Play.Run(s, "press BuySheep"));
		Assert.Equal(money, Money(s));
		Assert.Equal(10, Trailer().animals.Count);

		Tow(s, barn_gate, 180);
		Assert.Contains("Can't Mix Animal Types", Play.Run(s, "press LoadCow"));
		Assert.Single(s.LCS.lsc.cows);
		// The barn already holds 55 sheep (as a saved game would bring them).
		for (int i = 0; i < 55; i++) s.LCS.lsc.AddAnimal(2, 20);
		Assert.Contains("Barn Is Full", Play.Run(s, "press UnloadAnimals"));
		Assert.Equal(60, s.LCS.lsc.sheep.Count);
		Assert.Equal(5, Trailer().animals.Count);
		Assert.Equal(2, Trailer().animal_type);
	}

	[Fact]
	public void KeepLivestock () {
		Session s = Hitched();
		Stock(s, "BuyCow", 7);
		Stock(s, "BuySheep", 10);
		Stock(s, "BuySheep", 3);
		Stock(s, "BuyPig", 10);
		Play.Run(s, "press ActionButton", "press VehicleExit", "walk barn");
		Assert.Equal(new string[] { "Sheep", "13", "0", "1" }, Label(s, "sheep_label"));
		float money = Money(s);
		Play.Run(s, "press FeedSheep");
		Assert.Equal(money - 390, Money(s), 2);
		Assert.Equal("6", Label(s, "sheep_label")[3]);

		// Every animal model shown walks its pen's waypoints; one walking off again after standing still
		// must not start backwards (cur_speed below 0).
		LivestockController lsc = s.LCS.lsc;
		List<AnimalController> herd = new List<AnimalController>();
		foreach (GameObject go in lsc.cows_go) herd.Add(go.GetComponent<AnimalController>());
		foreach (GameObject go in lsc.sheep_go) herd.Add(go.GetComponent<AnimalController>());
		foreach (GameObject go in lsc.pigs_go) herd.Add(go.GetComponent<AnimalController>());
		herd = herd.FindAll(a => a.gameObject.activeInHierarchy);
		Assert.Equal(9, herd.Count);
		bool[] idle = new bool[herd.Count];
		float[] speed = new float[herd.Count];
		int restarts = 0, arrivals = 0, f = 0;
		for (; f < 3000 && (f < 400 || restarts == 0 || arrivals == 0); f++) {
			s.Command("frames 1");
			for (int i = 0; i < herd.Count; i++) {
				AnimalController a = herd[i];
				Assert.InRange(a.cur_speed, 0, a.run_speed);
				if (idle[i] && speed[i] == 0 && (a.walking || a.trotting || a.running)) restarts++;
				if (!idle[i] && a.idling && Vector3.Distance(a.transform.position, a.current_waypoint) <= 0.5f) arrivals++;
				idle[i] = a.idling;
				speed[i] = a.cur_speed;
			}
		}
		Assert.True(restarts > 0 && arrivals > 0);
		Assert.True(lsc.cows.TrueForAll(c => c.weight > 500) && lsc.sheep.TrueForAll(c => c.weight > 20) && lsc.pigs.TrueForAll(c => c.weight > 30));
		// The growth column, percent of the gain range, is past rounding to 0 after 400 frames.
		Assert.True(float.Parse(Label(s, "cow_label")[2]) >= 1 && float.Parse(Label(s, "pig_label")[2]) >= 1);
	}

	// Without feed cows lose weight; one under 300 dies and its model goes.
	[Fact]
	public void StarvingCowsDie () {
		Session s = Hitched();
		Stock(s, "BuyCow", 7);
		Play.Run(s, "press ActionButton", "press VehicleExit", "walk barn", "frames 900");
		Assert.True(float.Parse(Label(s, "cow_label")[3]) <= 0);
		List<LivestockController.Cow> cows = s.LCS.lsc.cows;
		float weight = cows[0].weight;
		Play.Run(s, "frames 30");
		Assert.True(cows[0].weight < weight);
		// One cow after ~14 minutes more of that: just above the 300 it dies under.
		cows[0].weight = 300.2f;
		Assert.Contains("A cow has died!", Play.Run(s, "frames 60"));
		Assert.Equal("6", Label(s, "cow_label")[1]);
		Assert.False(s.LCS.lsc.cows_go[3].activeSelf);
	}

	[Fact]
	public void Dealership () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership");
		Assert.Contains("Vehicle Sold", Play.Run(s, "press jdt670_sell"));
		Assert.Null(GameObject.Find("JDT670"));
		Assert.Equal(15000 + 90000, Money(s));

		Assert.Contains("Implement Purchased", Play.Run(s, "press jd348_buy"));
		GameObject baler = GameObject.Find("JD348");
		GameObject wagon = GameObject.Find("hay_wagon");
		Assert.Equal(new Vector3(40, 0.5f, -30), baler.transform.position);
		Assert.Equal(wagon, baler.GetComponent<HaymakingControls>().attached_wagon);
		Assert.Contains(wagon, s.LCS.hay_wagons);

		// The next machine goes to the next free spawn point; of two grain wagons the one nearer the dealership is sold.
		Play.Run(s, "press grain_wagon_buy");
		Assert.Equal(105000 - 28000 - 12000, Money(s));
		List<GameObject> wagons = s.LCS.active_implements.FindAll(g => g.name == "grain_wagon");
		Assert.Equal(2, wagons.Count);
		GameObject bought = wagons.Find(g => g.transform.position == new Vector3(50, 0.5f, -30));
		Assert.NotNull(bought);
		Assert.Contains("Implement Sold", Play.Run(s, "press grain_wagon_sell"));
		Assert.True(bought == null);
		Assert.Single(s.LCS.active_implements.FindAll(g => g.name == "grain_wagon"));
		Assert.Equal(65000 + 7200, Money(s));

		Play.Run(s, "press IAP");
		Assert.Contains("IAPMenu", Play.Screen(s)["panels"]);
		Assert.Equal("Current Game Money: $72.20k", s.LCS.IAP_menu_script.money_label.text);
	}

	// A purchase is refused without the money or without a free spawn point, and nothing is placed.
	[Fact]
	public void DealershipRefusals () {
		Session s = Play.NewGame();
		Play.Run(s, "walk dealership");
		Assert.Contains("Not enough money!", Play.Run(s, "press f250_buy"));
		Assert.Equal(15000, Money(s));
		Assert.Single(s.LCS.active_vehicles.FindAll(g => g.name == "F250"));

		Play.Run(s, "press jdt670_sell");
		for (int i = 0; i < 8; i++) Play.Run(s, "press header_trailer_buy");
		float money = Money(s);
		Assert.Equal(105000 - 8 * 6000, money);
		Assert.Contains("No Open Spots In Lot", Play.Run(s, "press header_trailer_buy"));
		Assert.Equal(money, Money(s));
		Assert.Equal(8, s.LCS.active_implements.FindAll(g => g.name == "header_trailer").Count);
	}

	[Fact]
	public void BuyField () {
		Session s = Play.NewGame();
		Play.Run(s, "walk field2_sign");
		Assert.Equal("Buy Field - $10000", Play.Screen(s)["label Label"]);
		Assert.Contains("message: Field Purchased", Play.Run(s, "press field2_purchase"));
		Assert.Equal(5000, Money(s));
		Assert.False(Play.Screen(s).ContainsKey("label Label"));
		Assert.Null(GameObject.Find("field2_purchase"));

		Play.Run(s, "walk field3_sign");
		Assert.Contains("message: Not Enough Money", Play.Run(s, "press field3_purchase"));
		Assert.Equal(5000, Money(s));
		Assert.NotNull(GameObject.Find("field3_purchase"));
	}

}
