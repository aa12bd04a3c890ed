/*
 * Manages one field made of sections that each hold plant objects, and keeps a per-plant record
 * (type, growth stage, stage timer, sprayed flag, material slots) in field_foliage_list, parallel
 * to field_children. Start, or OnDeserialized after a load, builds these records by walking the
 * child hierarchy in order. Other code changes plants through FoliageAction, which goes through
 * SetFoliageGrowthStage and SetMaterial to swap renderer materials. Update advances growth, turns
 * plant colliders on near a working implement or sprayer, and replaces a uniform section's
 * per-plant soil with one section-wide renderer.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[DoNotSerializePublic]
public class Field : MonoBehaviour
{
	/// <summary>
	/// Found by tag in Start; LCS is its LevelController component, which supplies the loaded flag,
	/// vehicle, implement and sprayer state, and the message and money calls.
	/// </summary>
	public GameObject LevelController;
	public LevelController LCS;

	/// <summary>
	/// Soil materials go into slot 2 of a plant's material array or onto a section renderer: rough
	/// for unplanted ground (type 0 or stage 0), fine once planted, and fine_sprayed when the plant
	/// is sprayed.
	/// </summary>
	public Material soil_field_rough;
	public Material soil_field_fine;
	public Material soil_field_fine_sprayed;
	public Material soil_field_rough_section;
	public Material soil_field_fine_section;

	/// <summary>
	/// Assigned to any material slot that should draw nothing, which hides the growth or harvest
	/// meshes that do not apply.
	/// </summary>
	public Material invisible;

	/// <summary>
	/// Growth materials per crop: stage 1 to 5 materials are shown at growth stages 2 to 6, and the
	/// stage 6 material at growth stage 7. Corn uses slot 0, wheat and soybeans slot 1, and the
	/// stage 6 materials slot 3. use_alpha_blend picks the discard or blend set.
	/// </summary>
	public Material foliage_growth_stage_1_material_alpha_discard_corn;
	public Material foliage_growth_stage_2_material_alpha_discard_corn;
	public Material foliage_growth_stage_3_material_alpha_discard_corn;
	public Material foliage_growth_stage_4_material_alpha_discard_corn;
	public Material foliage_growth_stage_5_material_alpha_discard_corn;
	public Material foliage_growth_stage_6_material_alpha_discard_corn;
	public Material foliage_growth_stage_1_material_alpha_blend_corn;
	public Material foliage_growth_stage_2_material_alpha_blend_corn;
	public Material foliage_growth_stage_3_material_alpha_blend_corn;
	public Material foliage_growth_stage_4_material_alpha_blend_corn;
	public Material foliage_growth_stage_5_material_alpha_blend_corn;
	public Material foliage_growth_stage_6_material_alpha_blend_corn;
	public Material foliage_growth_stage_1_material_alpha_discard_wheat;
	public Material foliage_growth_stage_2_material_alpha_discard_wheat;
	public Material foliage_growth_stage_3_material_alpha_discard_wheat;
	public Material foliage_growth_stage_4_material_alpha_discard_wheat;
	public Material foliage_growth_stage_5_material_alpha_discard_wheat;
	public Material foliage_growth_stage_6_material_alpha_discard_wheat;
	public Material foliage_growth_stage_1_material_alpha_blend_wheat;
	public Material foliage_growth_stage_2_material_alpha_blend_wheat;
	public Material foliage_growth_stage_3_material_alpha_blend_wheat;
	public Material foliage_growth_stage_4_material_alpha_blend_wheat;
	public Material foliage_growth_stage_5_material_alpha_blend_wheat;
	public Material foliage_growth_stage_6_material_alpha_blend_wheat;
	public Material foliage_growth_stage_1_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_2_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_3_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_4_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_5_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_6_material_alpha_discard_soybeans;
	public Material foliage_growth_stage_1_material_alpha_blend_soybeans;
	public Material foliage_growth_stage_2_material_alpha_blend_soybeans;
	public Material foliage_growth_stage_3_material_alpha_blend_soybeans;
	public Material foliage_growth_stage_4_material_alpha_blend_soybeans;
	public Material foliage_growth_stage_5_material_alpha_blend_soybeans;
	public Material foliage_growth_stage_6_material_alpha_blend_soybeans;

	/// <summary>
	/// Saved with the level; entry n describes the plant at field_children[n], counted across all
	/// sections in hierarchy order.
	/// </summary>
	[SerializeThis]
	public List<Foliage_Object> field_foliage_list = new List<Foliage_Object>();
	/// <summary>
	/// Plant GameObjects in the same order as field_foliage_list; FoliageAction finds a plant's
	/// index by searching here.
	/// </summary>
	public List<GameObject> field_children = new List<GameObject>();
	/// <summary>
	/// corners[0] must be the larger-x, larger-z corner and corners[1] the smaller one, because
	/// Update tests the driven vehicle strictly between them.
	/// </summary>
	public Vector3[] corners;
	/// <summary>
	/// One flag per section, set by distance in Update and read by each plant through its
	/// section_num.
	/// </summary>
	public bool[] section_colliders_active;
	/// <summary>
	/// True only while the player drives with an implement attached or in a sprayer; when false,
	/// every plant collider is turned off on the next check pass.
	/// </summary>
	public bool field_colliders_active;
	public Transform dollar_sign;
	/// <summary>
	/// Chooses the alpha-blend materials over the alpha-discard ones in SetMaterial; a change
	/// affects only plants whose materials are set afterwards.
	/// </summary>
	public bool use_alpha_blend = true;
	/// <summary>
	/// Indexed by child order, the same index used by section_colliders_active and by each record's
	/// section_num.
	/// </summary>
	public Transform[] sections;
	public Renderer[] section_render;
	/// <summary>
	/// Number of plants found by Start or OnDeserialized; FoliageAction searches only this many
	/// entries.
	/// </summary>
	public int count;
	/// <summary>
	/// Either timer reaching its limit starts a pass over all plants, but growth steps inside the
	/// pass run only once timer_growth has reached 1.
	/// </summary>
	public float timer_growth = 0;
	public float timer_checks = 0;
	public bool in_field = false;

	/// <summary>
	/// Per-plant record. Only the SerializeThis fields come back from a save; the transform,
	/// material array, section number and collider cache are rebuilt by OnDeserialized.
	/// </summary>
	[DoNotSerializePublic]
	public class Foliage_Object
	{
		/// <summary>
		/// 0 for an empty plot; 1, 2 and 3 select the corn, wheat and soybean materials in
		/// SetMaterial.
		/// </summary>
		[SerializeThis]
		public int foliage_type;
		/// <summary>
		/// 0 unplanted, 1 just planted, 2 to 5 growing, 6 harvestable, 7 harvested; Update advances
		/// only stages 1 to 5.
		/// </summary>
		[SerializeThis]
		public int foliage_growth_stage;
		/// <summary>
		/// Growth ticks spent in the current stage; reaching 150 moves the plant to the next stage
		/// and resets this to 0.
		/// </summary>
		[SerializeThis]
		public float foliage_stage_time;
		public Transform plant_transform;
		/// <summary>
		/// Four slots written by SetMaterial: 0 corn growth, 1 wheat or soybean growth, 2 soil, 3
		/// the harvested-stage material.
		/// </summary>
		public Material[] mats;
		public int section_num;
		/// <summary>
		/// Mirrors whether the plant's collider is enabled, so Update touches the collider only
		/// when its wanted state changes.
		/// </summary>
		public bool collider_enabled;
		[SerializeThis]
		public bool sprayed;
	}

	/// <summary>
	/// Caches sections and their renderers and hides every section renderer so plants show their
	/// own soil. On a fresh start it builds one record per plant in hierarchy order, with colliders
	/// off and stage 0 applied; during a load it leaves the lists empty for OnDeserialized to fill.
	/// </summary>
	public void Start()
	{
		this.LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = this.LevelController.GetComponent<LevelController>();

		sections = new Transform[transform.childCount];
		section_render = new Renderer[transform.childCount];
		int sec = 0;
		int ind = 0;
		foreach (Transform section in transform)
		{
			sections[sec] = section;
			section_render[sec] = section.renderer;
			section.renderer.enabled = false;

			if (!LevelSerializer.IsDeserializing)
			{
				foreach (Transform plant in section)
				{
					field_children.Add(plant.gameObject);
					field_foliage_list.Add(new Foliage_Object());
					field_foliage_list[ind].plant_transform = plant;
					// The plant's own material array becomes mats, so every plant mesh needs at
					// least four material slots for SetMaterial's indices 0 to 3.
					field_foliage_list[ind].mats = plant.renderer.sharedMaterials;
					field_foliage_list[ind].section_num = sec;
					field_foliage_list[ind].collider_enabled = false;
					plant.collider.enabled = false;
					// Stage 0 also sets type 0 and stage time 0, then applies rough soil and hides
					// the growth slots.
					SetFoliageGrowthStage(ind, 0);
					ind++;
				}
			}
			sec++;
		}

		// Sized to the section count; entries stay false until Update first measures distances.
		section_colliders_active = new bool[transform.GetChildCount()];

		// Zero during a load until OnDeserialized sets it again.
		count = field_children.Count;
	}
	/// <summary>
	/// Does nothing until the level reports it is loaded. Each frame it updates in_field and the
	/// per-section collider flags; on a pass it walks every plant once, section by section,
	/// toggling colliders, advancing growth, and merging or splitting each section's soil
	/// rendering.
	/// </summary>
	private void Update()
	{ 
		if (!LCS.game_loaded)
		{
			return;
		}

		in_field = false;
		if (LCS.inside_vehicle)
		{
			// Example: corners[0] = (10, 0, 10) and corners[1] = (-10, 0, -10); a vehicle at (5,
			// 0, -3) passes both tests and sets in_field, while one at (12, 0, 0) fails on x.
			if (LCS.vehicle_driving.transform.position.x < corners[0].x && 
			    LCS.vehicle_driving.transform.position.x > corners[1].x)
			{
				if (LCS.vehicle_driving.transform.position.z < corners[0].z && 
				    LCS.vehicle_driving.transform.position.z > corners[1].z)
				{
					in_field = true;
				}
			}
		}
 
		// Growth uses smoothDeltaTime and the checks use raw deltaTime, so the two timers need not
		// reach their limits in step.
		timer_growth += Time.smoothDeltaTime;
		timer_checks += Time.deltaTime;

		if (LCS.inside_vehicle)
		{
			if (LCS.implement_attached != null || LCS.inside_sprayer)
			{
				field_colliders_active = true;
				// A section is active when its center is under 10 units from the attached
				// implement, or from the sprayer vehicle when no implement is attached; an
				// attached implement takes priority.
				for (int i = 0; i < transform.childCount; i++)
				{
					if (LCS.implement_attached != null)
					{
						if (Vector3.Distance(LCS.implement_attached.transform.position, transform.GetChild(i).position) < 10)
						{
							section_colliders_active[i] = true;
						}
						else
						{
							section_colliders_active[i] = false;
						}
					}
					else if (LCS.inside_sprayer)
					{
						if (Vector3.Distance(LCS.vehicle_driving.transform.position, transform.GetChild(i).position) < 10)
						{
							section_colliders_active[i] = true;
						}
						else
						{
							section_colliders_active[i] = false;
						}
					}
				}
			}
			else
			{
				field_colliders_active = false;
			}
		}
		else
		{
			field_colliders_active = false;
		}

		// Passes run about every 0.5 s; timer_growth is reset only at the end of a pass where it
		// reached 1, so growth ticks are at least one second apart.
		if (timer_growth >= 1f || timer_checks >= .5f)
		{
			timer_checks = 0;
			int i2 = 0;
			// i runs over field_foliage_list across all sections and i2 indexes the section; they
			// stay in step only if every section holds exactly 64 plants in the order Start
			// recorded.
			int i = 0;
			foreach (Transform section in sections)
			{
				// same_type stays true only if all 64 plants share the first plant's foliage_type
				// and sprayed flag.
				bool same_type = true;
				int pt = -1;
				bool spray_setting = false;
				// Each section is taken as 64 consecutive entries; after this loop i points at the
				// first plant of the next section.
				for (int p = 0; p < 64; p++)
				{
					if (same_type == true)
					{
						if (pt == -1)
						{
							// The first plant's type and sprayed flag become the reference for the
							// section. pt is later used to pick the merged soil material.
							pt = field_foliage_list[i].foliage_type;
							spray_setting = field_foliage_list[i].sprayed;
						}
						else if (pt != field_foliage_list[i].foliage_type || spray_setting != field_foliage_list[i].sprayed)
						{
							same_type = false;
						}
					}
					// Colliders are enabled only for plants in active sections while an implement
					// or sprayer is in use and disabled otherwise; the cached flag avoids setting
					// collider.enabled on every pass.
					if (field_colliders_active)
					{
						if (section_colliders_active[field_foliage_list[i].section_num])
						{
							if (field_foliage_list[i].collider_enabled == false)
							{
								field_foliage_list[i].plant_transform.collider.enabled = true;
								field_foliage_list[i].collider_enabled = true;
							}
						}
						else
						{
							if (field_foliage_list[i].collider_enabled == true)
							{
								field_foliage_list[i].plant_transform.collider.enabled = false;
								field_foliage_list[i].collider_enabled = false;
							}
						}
					}
					else
					{
						if (field_foliage_list[i].collider_enabled == true)
						{
							field_foliage_list[i].plant_transform.collider.enabled = false;
							field_foliage_list[i].collider_enabled = false;
						}
					}
					if (timer_growth >= 1f)
					{
						// Only stages 1 to 5 grow; at 150 ticks per stage, a plant set to stage 1
						// reaches stage 6 after 750 ticks, so at least 750 seconds.
						if (field_foliage_list[i].foliage_growth_stage > 0 && field_foliage_list[i].foliage_growth_stage < 6)
						{
							field_foliage_list[i].foliage_stage_time += 1;
							if (field_foliage_list[i].foliage_stage_time >= 150)
							{
								SetFoliageGrowthStage(i, field_foliage_list[i].foliage_growth_stage + 1);
								field_foliage_list[i].foliage_stage_time = 0;
							}
						}
					}
					++i;
				}
				// A uniform section that is not yet merged switches to one section-wide renderer;
				// if it is already merged nothing changes here.
				if (same_type && section_render[i2].enabled == false)
				{
					section_render[i2].enabled = true;
					// pt 0 (unplanted) gets rough soil; any crop gets fine or fine_sprayed
					// according to the shared sprayed flag.
					if (pt == 0)
					{
						section_render[i2].material = soil_field_rough;
					}
					else
					{
						if (spray_setting == true)
						{
							section_render[i2].material = soil_field_fine_sprayed;
						}
						else
						{
							section_render[i2].material = soil_field_fine;
						}
					}
					// Walks back from the section's last plant (i - 1) over its 64 entries, hiding
					// each plant's soil slot because the section renderer now draws the soil.
					int virt_i = i - 1;
					for (int p = 0; p < 64; p++)
					{
						field_foliage_list[virt_i].mats[2] = invisible;
						field_foliage_list[virt_i].plant_transform.renderer.sharedMaterials = field_foliage_list[virt_i].mats;
						if (pt == 0)
						{
							// An unplanted plot has nothing else to draw, so the whole plant
							// renderer is turned off.
							field_foliage_list[virt_i].plant_transform.renderer.enabled = false;
						}
						--virt_i;
					}
				}
				else if (!same_type)
				{
					// A mixed section that was merged is split again: the section renderer is
					// hidden and each plant gets its renderer back with its own soil chosen by
					// type and sprayed flag.
					int virt_i = i - 1;
					if (section_render[i2].enabled == true)
					{
						section_render[i2].enabled = false;
						for (int p = 0; p < 64; p++)
						{
							field_foliage_list[virt_i].plant_transform.renderer.enabled = true;
							if (field_foliage_list[virt_i].foliage_type == 0)
							{
								field_foliage_list[virt_i].mats[2] = soil_field_rough;
								field_foliage_list[virt_i].plant_transform.renderer.sharedMaterials = field_foliage_list[virt_i].mats;
							}
							else
							{
								if (field_foliage_list[virt_i].sprayed)
								{
									field_foliage_list[virt_i].mats[2] = soil_field_fine_sprayed;
								}
								else
								{
									field_foliage_list[virt_i].mats[2] = soil_field_fine;
								}
								field_foliage_list[virt_i].plant_transform.renderer.sharedMaterials = field_foliage_list[virt_i].mats;
							}
							--virt_i;
						}
					}
				}
				++i2;
			}
			// Reset after the walk so every plant in this pass saw the same growth tick.
			if (timer_growth >= 1f)
			{
				timer_growth = 0;
			}
		}
	}
	/// <summary>
	/// Applies an action to the plant whose GameObject is passed and returns a code: -1 if the
	/// plant is not in this field or the action did not apply, otherwise the crop type (plus 10 for
	/// a sprayed harvest), or 0 for remove.
	/// </summary>
	public int FoliageAction(GameObject plant, string action, int foliage_type, int combine_grain_type)
	{
		int action_return = -1;
		int index = -1;
		// This uses count, the number of children recorded in Start or OnDeserialized, not the list length.
		for (int i = 0; i < count; ++i)
		{
			if (field_children[i] == plant)
			{

				index = i;
				break;
			}
		}

		if (index == -1)
		{
			return -1;
		}
		// remove clears the plot at any stage, including the sprayed flag, and returns 0.
		if (action.Equals("remove"))
		{
			field_foliage_list[index].sprayed = false;
			SetFoliageGrowthStage(index, 0);
			action_return = 0;
		}
		// plant works only on an empty plot (stage 0); it sets the crop type, starts the plant at
		// stage 1 and returns that type.
		if (action.Equals("plant") && field_foliage_list[index].foliage_growth_stage == 0)
		{
			field_foliage_list[index].foliage_type = foliage_type;
			SetFoliageGrowthStage(index, 1);
			action_return = field_foliage_list[index].foliage_type;
		}
		// harvest works only at stage 6 and moves the plant to stage 7.
		if (action.Equals("harvest") && field_foliage_list[index].foliage_growth_stage == 6)
		{
			// combine_grain_type must equal the plant's type or be 0; otherwise the mismatch
			// message is shown and -1 returned.
			if (combine_grain_type == field_foliage_list[index].foliage_type || combine_grain_type == 0)
			{
				// foliage_type 1 harvests only type 1 plants, and any value above 1 harvests any
				// type above 1. Example: foliage_type 2 on a type 3 plant passes; foliage_type 1
				// on a type 2 plant fails.
				if ((foliage_type == 1 && field_foliage_list[index].foliage_type == 1) ||
				    (foliage_type > 1 && field_foliage_list[index].foliage_type > 1))
				{
					SetFoliageGrowthStage(index, 7);
					// Example: a sprayed wheat plant (type 2) returns 12 and an unsprayed one 2.
					// Harvest leaves sprayed set; only remove clears it.
					if (field_foliage_list[index].sprayed)
					{
						action_return = field_foliage_list[index].foliage_type + 10;
					}
					else
					{
						action_return = field_foliage_list[index].foliage_type;
					}
				}
				else
				{
					LCS.ShowMessage("Can't Mix Grain Types");
				}
			}
			else
			{
				LCS.ShowMessage("Can't Mix Grain Types");
			}
		}
		// spray works on stages 1 to 5 and only once per plant; SetMaterial then switches the soil
		// slot to fine_sprayed.
		if (action.Equals("spray") && field_foliage_list[index].foliage_growth_stage > 0 && field_foliage_list[index].foliage_growth_stage < 6 && !field_foliage_list[index].sprayed)
		{
			field_foliage_list[index].sprayed = true;
			SetMaterial(index, field_foliage_list[index].foliage_growth_stage);
			action_return = field_foliage_list[index].foliage_type;
		}
		return action_return;
	}
	
	/// <summary>
	/// Stores the stage and refreshes materials. Stage 0 also clears the type and stage time, so
	/// SetMaterial then hides all growth slots.
	/// </summary>
	public void SetFoliageGrowthStage(int i, int stage)
	{
		field_foliage_list[i].foliage_growth_stage = stage;
		if (stage == 0)
		{
			field_foliage_list[i].foliage_type = 0;
			field_foliage_list[i].foliage_stage_time = 0;
		}
		SetMaterial(i, stage);
	}
	
	/// <summary>
	/// Fills the plant's four material slots from its type, the given stage, its sprayed flag and
	/// use_alpha_blend, then assigns the array to the renderer. Types outside 0 to 3, and crop
	/// stages above 7, leave slots 0, 1 and 3 as they were.
	/// </summary>
	public void SetMaterial(int i, int stage)
	{
		// Type 0 hides slots 0, 1 and 3 whatever the stage.
		if (field_foliage_list[i].foliage_type == 0)
		{
			field_foliage_list[i].mats[0] = invisible;
			field_foliage_list[i].mats[1] = invisible;
			field_foliage_list[i].mats[3] = invisible;
		}
		
		// Slot 2 is rough soil at stage 0; any positive stage gets fine soil, sprayed or not.
		if (stage == 0)
		{
			field_foliage_list[i].mats[2] = soil_field_rough;
		}
		if (stage >= 1)
		{
			if (field_foliage_list[i].sprayed)
			{
				field_foliage_list[i].mats[2] = soil_field_fine_sprayed;
			}
			else
			{
				field_foliage_list[i].mats[2] = soil_field_fine;
			}
		}
		
		if (use_alpha_blend == true)
		{
			if (field_foliage_list[i].foliage_type == 1)
			{
				// Stages 0 and 1 show no crop; stage n from 2 to 6 shows the stage n-1 material;
				// stage 7 clears slot 0 and shows the stage 6 material in slot 3. Example: corn at
				// stage 4 gets the stage 3 blend material in slot 0.
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_1_material_alpha_blend_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_2_material_alpha_blend_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_3_material_alpha_blend_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_4_material_alpha_blend_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_5_material_alpha_blend_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_blend_corn;					
				}
			}
			else if (field_foliage_list[i].foliage_type == 2)
			{
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					// Wheat and soybeans use slot 1 instead of corn's slot 0, with the same stage
					// mapping.
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_1_material_alpha_blend_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_2_material_alpha_blend_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_3_material_alpha_blend_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_4_material_alpha_blend_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_5_material_alpha_blend_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_blend_wheat;					
				}
			}
			else if (field_foliage_list[i].foliage_type == 3)
			{
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_1_material_alpha_blend_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_2_material_alpha_blend_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_3_material_alpha_blend_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_4_material_alpha_blend_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_5_material_alpha_blend_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_blend_soybeans;					
				}
			}
		}
		else
		{
			// Same mapping as the blend branch, using the alpha-discard materials.
			if (field_foliage_list[i].foliage_type == 1)
			{
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_1_material_alpha_discard_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_2_material_alpha_discard_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_3_material_alpha_discard_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_4_material_alpha_discard_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = foliage_growth_stage_5_material_alpha_discard_corn;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_discard_corn;					
				}
			}
			else if (field_foliage_list[i].foliage_type == 2)
			{
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_1_material_alpha_discard_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_2_material_alpha_discard_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_3_material_alpha_discard_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_4_material_alpha_discard_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_5_material_alpha_discard_wheat;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_discard_wheat;					
				}
			}
			else if (field_foliage_list[i].foliage_type == 3)
			{
				if (stage == 0)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 1)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 2)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_1_material_alpha_discard_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 3)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_2_material_alpha_discard_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 4)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_3_material_alpha_discard_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 5)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_4_material_alpha_discard_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 6)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = foliage_growth_stage_5_material_alpha_discard_soybeans;
					field_foliage_list[i].mats[3] = invisible;
				}
				else if (stage == 7)
				{
					field_foliage_list[i].mats[0] = invisible;
					field_foliage_list[i].mats[1] = invisible;
					field_foliage_list[i].mats[3] = foliage_growth_stage_6_material_alpha_discard_soybeans;					
				}
			}
		}
		// Edits to mats reach the renderer only through this assignment, so every path that
		// changes mats must assign it again.
		field_foliage_list[i].plant_transform.renderer.sharedMaterials = field_foliage_list[i].mats;
	}

	/// <summary>
	/// The plant list comes back from the save without transforms or materials, and Start left
	/// field_children empty. This rebuilds them by walking the hierarchy in the same order as
	/// Start. It assumes the saved list is the same length and in the same order as the scene's
	/// plants.
	/// </summary>
	public void OnDeserialized()
	{
		// Compares the saved and current version strings; the listed upgrades show a message and
		// add 3000 money, and each Field that loads runs this, so the money is added once per
		// field.
		if (LCS.old_version.Equals("1.0"))
		{
			if (LCS.current_version.Equals("1.1") || 
			    LCS.current_version.Equals("1.2") || 
			    LCS.current_version.Equals("1.3") || 
			    LCS.current_version.Equals("1.4"))
			{
				LCS.ShowMessage("Fields Reset for Update!");
				LCS.AddMoney(3000);
			}
		}
		else if (LCS.old_version.Equals("1.1"))
		{
			if (LCS.current_version.Equals("1.2") || 
			    LCS.current_version.Equals("1.3") || 
			    LCS.current_version.Equals("1.4"))
			{
				LCS.ShowMessage("All Fields Owned w/ Update!");
				LCS.AddMoney(3000);
			}
		}


		// Removes the child named dollar_sign, if present.
		if (transform.Find("dollar_sign") != null)
		{
			Destroy(transform.Find("dollar_sign").gameObject);
		}

		int sec = 0;
		int ind = 0;
		// Uses LCS and section_render from Start, so Start must have run first. Walks sections and
		// plants in the same order as Start, pairing each saved record with the scene plant at the
		// same position.
		foreach (Transform section in transform)
		{
			section_render[sec] = section.renderer;
			section.renderer.enabled = false;
			
			foreach (Transform plant in section)
			{
				field_children.Add(plant.gameObject);
				field_foliage_list[ind].plant_transform = plant;
				// A fresh four-slot array replaces the plant's own materials; these defaults are
				// overwritten by SetFoliageGrowthStage below.
				field_foliage_list[ind].mats = null;
				field_foliage_list[ind].mats = new Material[4];

				field_foliage_list[ind].mats[0] = invisible;
				field_foliage_list[ind].mats[1] = invisible;
				field_foliage_list[ind].mats[2] = soil_field_rough;
				field_foliage_list[ind].mats[3] = invisible;
				field_foliage_list[ind].section_num = sec;
				field_foliage_list[ind].collider_enabled = false;
				plant.collider.enabled = false;
				// Reapplies the saved stage; a saved stage 0 also resets the type and stage time.
				SetFoliageGrowthStage(ind, field_foliage_list[ind].foliage_growth_stage);
				ind++;
			}
			sec++;
		}
		// Restores count so FoliageAction searches the rebuilt list.
		count = field_children.Count;
	}
}
