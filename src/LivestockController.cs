/*
 * Tracks the farm's livestock as per-species lists of weights with shared feed supplies. Each
 * Update feeds or starves every animal, removes the dead and averages growth as a percentage of
 * each species' weight range for the barn menu shown near the marker. LoadAnimal, AddAnimal,
 * AddFeed, UnloadHay and SellHay change stock, feed and money, and each list change is followed by
 * AnimalEnabler so the placeholder objects match the head count. Only [SerializeThis] members are
 * saved.
 */
using UnityEngine;
using System.Collections.Generic;

[DoNotSerializePublic]
public class LivestockController : MonoBehaviour {

	public GameObject LevelController;
	public LevelController LCS;
	
	[SerializeThis]
	public List<Cow> cows = new List<Cow>();
	[SerializeThis]
	public List<Sheep> sheep = new List<Sheep>();
	[SerializeThis]
	public List<Pig> pigs = new List<Pig>();
	
	public GameObject[] cows_go;
	public GameObject[] sheep_go;
	public GameObject[] pigs_go;
	
	[SerializeThis]
	public float cow_growth;
	[SerializeThis]
	public float sheep_growth;
	[SerializeThis]
	public float pig_growth;

	[SerializeThis]
	public float feed_supply_cows = 100;
	[SerializeThis]
	public float feed_supply_sheep = 100;
	[SerializeThis]
	public float feed_supply_pigs = 100;
	/// <summary>
	/// A full barn empties a full supply in about 1800 seconds: 30 cows at 0.5555 per second use
	/// 30000, 60 sheep at 0.0722 use 7800, 60 pigs at 0.1222 use 13200.
	/// </summary>
	public float feed_supply_cows_max = 30000;
	public float feed_supply_sheep_max = 7800;
	public float feed_supply_pigs_max = 13200;

	public class Cow{
		public float weight = 500;
	}
	public class Sheep{
		public float weight = 20;
	}
	public class Pig{
		public float weight = 30;
	}

	public Transform livestock_menu_marker;
	public GameObject livestock_menu;
	public UILabel cow_label;
	public UILabel sheep_label;
	public UILabel pig_label;
	public UILabel money_label;


	void Start () {
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent("LevelController") as LevelController;

		AnimalEnabler(1);
		AnimalEnabler(2);
		AnimalEnabler(3);
	}

	void Update () {
		// Shown within 2 units of the marker while settings are closed; columns are count, growth
		// percent and feed percent, e.g. 15000 of 30000 cow feed shows 50.
		if (!LCS.settings_menu.activeSelf && Vector3.Distance(LCS.player.transform.position, livestock_menu_marker.position) < 2){
			livestock_menu.SetActive(true);
			cow_label.text = "Cows       " + cows.Count.ToString() + "                " + cow_growth.ToString("0.") + "                     " + ((feed_supply_cows/feed_supply_cows_max)*100).ToString("0.");
			sheep_label.text = "Sheep      " + sheep.Count.ToString() + "                " + sheep_growth.ToString("0.") + "                     " + ((feed_supply_sheep/feed_supply_sheep_max)*100).ToString("0.");
			pig_label.text = "Pigs         " + pigs.Count.ToString() + "                " + pig_growth.ToString("0.") + "                    " + ((feed_supply_pigs/feed_supply_pigs_max)*100).ToString("0.");
			money_label.text = "$" + (LCS.player_money/1000).ToString("n2") + "k";
		}else{
			livestock_menu.SetActive(false);
		}

		cow_growth = 0;
		sheep_growth = 0;
		pig_growth = 0;
		if (cows.Count > 0){
			foreach(Cow c in cows){
				// Each cow draws from the shared pool and gains as fast as it eats, so 500 to 1500
				// takes about 1800 seconds; once the pool is at 0 it loses 0.25 per second, and a
				// cow at 500 dies after 800 seconds.
				if (feed_supply_cows > 0){ //0.5555 per second per cow
					feed_supply_cows -= Time.deltaTime*0.5555f;
					if (c.weight < 1500){ //500 to 1500
						c.weight = c.weight + Time.deltaTime*0.5555f;
					}
				}else{
					c.weight = c.weight - Time.deltaTime*0.25f;
				}
				cow_growth = cow_growth + (c.weight -500);
				if (c.weight < 300){
					cows.Remove(c);
					AnimalEnabler(1);
					LCS.ShowMessage("A cow has died!");
					// Removing from the list invalidates the foreach enumerator, so the loop must
					// stop: at most one cow dies per frame and cows after it are skipped this
					// frame.
					break;
				}
			}
			// Example: cows at 500 and 1000 average a gain of 250, giving 250/1000*100 = 25; the
			// divisor is 1000 although the gain range is 500 to 1500. With the last cow dead it is 0.
			cow_growth = cows.Count > 0 ? cow_growth/cows.Count : 0;
			cow_growth = cow_growth/1000*100;
		}
		if (sheep.Count > 0){
			// Same scheme as cows: growth from 20 to 150 takes about 1800 seconds, and a starving
			// sheep at 20 falls below 15 in about 143 seconds.
			foreach(Sheep c in sheep){
				if (feed_supply_sheep > 0){ //0.0722 per second per sheep
					feed_supply_sheep -= Time.deltaTime*0.0722f;
					if (c.weight < 150){ //20 to 150
						c.weight = c.weight + Time.deltaTime*0.0722f;
					}
				}else{
					c.weight = c.weight - Time.deltaTime*0.035f;
				}
				sheep_growth = sheep_growth + (c.weight -20);
				if (c.weight < 15){
					sheep.Remove(c);
					AnimalEnabler(2);
					LCS.ShowMessage("A sheep has died!");
					break;
				}
			}
			sheep_growth = sheep.Count > 0 ? sheep_growth/sheep.Count : 0;
			// 130 is the 20 to 150 range, so a lone sheep at 85 shows 50.
			sheep_growth = sheep_growth/130*100;
		}

		if (pigs.Count > 0){
			// Pigs grow 30 to 250 in about 1800 seconds; starving, one at 30 drops below 20 in 200
			// seconds.
			foreach(Pig c in pigs){
				if (feed_supply_pigs > 0){ //0.1222 per second per pig
					feed_supply_pigs -= Time.deltaTime*0.1222f;
					if (c.weight < 250){ //30 to 250
						c.weight = c.weight + Time.deltaTime*0.1222f;
					}
				}else{
					c.weight = c.weight - Time.deltaTime*0.05f;
				}
				pig_growth = pig_growth + (c.weight -30);
				if (c.weight < 20){
					pigs.Remove(c);
					AnimalEnabler(3);
					LCS.ShowMessage("A pig has died!");
					break;
				}
			}
			pig_growth = pigs.Count > 0 ? pig_growth/pigs.Count : 0;
			pig_growth = pig_growth/220*100;
		}

		}
	
	public float LoadAnimal (int type) {
		if (type == 1){
			if (cows.Count > 0){
				// Ascending sort puts the heaviest last, so each load removes the heaviest animal
				// and returns its weight; an empty list or unknown type returns 0.
				cows.Sort(delegate(Cow x, Cow y) {return x.weight.CompareTo(y.weight);});
				float weight = cows[cows.Count-1].weight;
				cows.RemoveAt(cows.Count-1);
				AnimalEnabler(type);
				return weight;
			}else{
				return 0;
			}
		}
		if (type == 2){
			if (sheep.Count > 0){
				sheep.Sort(delegate(Sheep x, Sheep y) {return x.weight.CompareTo(y.weight);});
				float weight = sheep[sheep.Count-1].weight;
				sheep.RemoveAt(sheep.Count-1);
				AnimalEnabler(type);
				return weight;
			}else{
				return 0;
			}
		}
		if (type == 3){
			if (pigs.Count > 0){
				pigs.Sort(delegate(Pig x, Pig y) {return x.weight.CompareTo(y.weight);});
				float weight = pigs[pigs.Count-1].weight;
				pigs.RemoveAt(pigs.Count-1);
				AnimalEnabler(type);
				return weight;
			}else{
				return 0;
			}
		}
		return 0;
	}

	public void AnimalEnabler (int type){
		if (type == 1){
			if (cows.Count > 0){
				// Shows placeholders 0 through amount and hides the rest: one per 2 cows, so 5
				// cows give amount 2 and three objects; sheep use one per 4 and pigs one per 12,
				// so 60 pigs show 5.
				int amount = (cows.Count-1)/2;
				for (int i = 0; i < cows_go.Length; i++){
					if (i <= amount){
						cows_go[i].SetActive(true);
					}else{
						cows_go[i].SetActive(false);
					}
				}
			}else{
				foreach (GameObject go in cows_go){
					go.SetActive(false);
				}
			}

		}else
		if (type == 2){
			if (sheep.Count > 0){
				int amount = (sheep.Count-1)/4;
				for (int i = 0; i < sheep_go.Length; i++){
					if (i <= amount){
						sheep_go[i].SetActive(true);
					}else{
						sheep_go[i].SetActive(false);
					}
				}
			}else{
				foreach (GameObject go in sheep_go){
					go.SetActive(false);
				}
			}
		}else
		if (type == 3){
			if (pigs.Count > 0){
				int amount = (pigs.Count-1)/12;
				for (int i = 0; i < pigs_go.Length; i++){
					if (i <= amount){
						pigs_go[i].SetActive(true);
					}else{
						pigs_go[i].SetActive(false);
					}
				}
			}else{
				foreach (GameObject go in pigs_go){
					go.SetActive(false);
				}
			}
		}
	}

	public bool AddAnimal(int type, float weight){
		if (type == 1){
			// Capacity is 30 cows, 60 sheep or 60 pigs; a full barn shows a message and returns
			// false, and an unknown type returns false with no message.
			if (cows.Count < 30){
				cows.Add(new Cow());
				cows[cows.Count-1].weight = weight;
				AnimalEnabler(type);
				return true;
			}else{
				LCS.ShowMessage("Barn Is Full");
				return false;
			}
		}
		if (type == 2){
			if (sheep.Count < 60){
				sheep.Add(new Sheep());
				sheep[sheep.Count-1].weight = weight;
				AnimalEnabler(type);
				return true;
			}else{
				LCS.ShowMessage("Barn Is Full");
				return false;
			}
		}
		if (type == 3){
			if (pigs.Count < 60){
				pigs.Add(new Pig());
				pigs[pigs.Count-1].weight = weight;
				AnimalEnabler(type);
				return true;
			}else{
				LCS.ShowMessage("Barn Is Full");
				return false;
			}
		}
		return false;
	}

	public void AddFeed (int animal_type){

		if (animal_type == 1 && feed_supply_cows < feed_supply_cows_max){
			// A purchase adds 5% of the maximum and costs that same number, 1500 for cows; nothing
			// changes unless SubtractMoney returns true.
			if (LCS.SubtractMoney(0.05f*feed_supply_cows_max)){
				feed_supply_cows = feed_supply_cows + (0.05f*feed_supply_cows_max); //5% of the maximum
			}
		}
		if (animal_type == 2 && feed_supply_sheep < feed_supply_sheep_max){
			if (LCS.SubtractMoney(0.05f*feed_supply_sheep_max)){
				feed_supply_sheep = feed_supply_sheep + (0.05f*feed_supply_sheep_max);
			}
		}
		if (animal_type == 3 && feed_supply_pigs < feed_supply_pigs_max){
			if (LCS.SubtractMoney(0.05f*feed_supply_pigs_max)){
				feed_supply_pigs = feed_supply_pigs + (0.05f*feed_supply_pigs_max);
			}
		}
		
	}

	/// <summary>
	/// Each hay unit adds a 480th of each maximum, 62.5 to cows and 16.25 to sheep, so 120 units
	/// add a quarter; pigs get none.
	/// </summary>
	public void UnloadHay (float amount) {


		//cows
		feed_supply_cows = feed_supply_cows  + (feed_supply_cows_max/4/120)*amount;

		//sheep
		feed_supply_sheep = feed_supply_sheep + (feed_supply_sheep_max/4/120)*amount;


	}

	public void SellHay (float amount) {
		LCS.AddMoney(amount*25); //$25 per bale
	}

	/// <summary>
	/// Rebuilds placeholder visibility from the restored lists.
	/// </summary>
	public void OnDeserialized(){
		AnimalEnabler(1);
		AnimalEnabler(2);
		AnimalEnabler(3);
	}
}
