/*
 * Plain data for one plant: type, growth stage, bushels and stage time; Start and Update are
 * empty.
 */
using UnityEngine;

public class Foliage : MonoBehaviour
{
	public int foliage_type; //0 basic, 1 corn, 2 wheat, 3 soybeans
	public int foliage_growth_stage;
	public int base_bushel_amount;
	public float foliage_stage_time;

	void Start()
	{
	}

	void Update()
	{
	}
}
