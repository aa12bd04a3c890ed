/*
 * Each frame the clip is stopped, plays it with a 1 in frequency chance; types 1 to 3 stay silent
 * while that barn is empty.
 */
using UnityEngine;

public class AnimalSounds : MonoBehaviour {
	public AudioSource sound;
	public LivestockController LC;
	public int animal_type; // 1 cow, 2 sheep, 3 pigs
	public int frequency = 1000;

	void Start () {
	
	}

	void Update () {



		if (!sound.isPlaying){

			if (animal_type == 0 || (animal_type == 1 && LC.cows.Count > 0) || (animal_type == 2 && LC.sheep.Count > 0) || (animal_type == 3 && LC.pigs.Count > 0)){
				if (Random.Range(0,frequency) == frequency/2) {
					sound.Play ();
				}
			}
		}
	}
}
