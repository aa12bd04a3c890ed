/*
 * Saves and restores a vehicle's state as an INI section named by its UOID. Save writes into
 * temp_vehicles.sav and then copies that whole file over vehicles.sav, while Load reads only from
 * vehicles.sav and pushes the values straight into the vehicle's control components. The type
 * flags are tested as an else-if chain in the order truck, tractor, combine, planter, disc,
 * trailer, header, haymaking, so only the first true flag picks the keys written or read. Destroy
 * marks the section in the temp file without copying it. The parser field is opened afresh in each
 * method and set back to null when it is done.
 */
using UnityEngine;
using System.IO;

public class SaveVehicle : MonoBehaviour {
	// This script is added by the game after a vehicle is purchased, so that we can save it and restore it when save game is loaded

	public string UOID; // Universal Object Identifier
	/// <summary>
	/// Each public method opens its own parser instance here and clears it at the end, so no parsed
	/// state carries over from one call to the next.
	/// </summary>
	private IniParser parser;
	/// <summary>
	/// Only the first true flag in the Save and Load chains has any effect. A vehicle with both
	/// is_truck and is_trailer set is handled as a truck only.
	/// </summary>
	public bool is_truck, is_tractor, is_combine, is_trailer, is_header, is_planter, is_disc, is_haymaking;
	/// <summary>
	/// Save fills storage and the fields below it from the components as it writes them. Load
	/// writes straight into the components and leaves these fields alone, apart from UOID.
	/// </summary>
	public float storage;
	public float _currentFuel;
	public int seed_type;
	public float auger_rot_x, auger_rot_y, auger_rot_z;
	public float feeder_rot_x, feeder_rot_y, feeder_rot_z;
	public int animal_type; // which type of animal is in a livestock trailer
	/// <summary>
	/// Save sizes this array to the trailer's current animal count, then fills it in list order.
	/// </summary>
	public float[] animal_weight; // weight of animal in livestock trailer
	public float left_wing_rot_x, left_wing_rot_y, left_wing_rot_z;
	public float right_wing_rot_x, right_wing_rot_y, right_wing_rot_z;
	public int grain_type;


	void Start () {
	}
	
	void Update () {
		
	}

	// Functions
	public void Save() {
		Debug.Log("Saving: " + gameObject.name);
		// Create the INI file if it doesn't exist
		if (!File.Exists(Application.persistentDataPath + "/temp_vehicles.sav")) {
			// The file is created empty and closed at once, so the IniParser below always has a
			// file to read.
			StreamWriter temp_vehicles = File.CreateText(Application.persistentDataPath + "/temp_vehicles.sav");
			temp_vehicles.Close();
		}
		// The parser loads what the temp file already holds, so sections saved earlier for other
		// UOIDs are kept. AddSetting then writes into this UOID's section.
		parser = new IniParser(Application.persistentDataPath + "/temp_vehicles.sav");

		// Save name
		parser.AddSetting(UOID, "name", gameObject.name);

		// Save transform
		parser.AddSetting(UOID, "position_x", transform.position.x.ToString());
		parser.AddSetting(UOID, "position_y", transform.position.y.ToString());
		parser.AddSetting(UOID, "position_z", transform.position.z.ToString());

		// A header stores its world rotation, and every other type stores its local rotation, both
		// under the localRotation keys. Load applies whichever was stored as
		// transform.localRotation.
		if (is_header) {
			parser.AddSetting(UOID, "localRotation_x", transform.rotation.eulerAngles.x.ToString());
			parser.AddSetting(UOID, "localRotation_y", transform.rotation.eulerAngles.y.ToString());
			parser.AddSetting(UOID, "localRotation_z", transform.rotation.eulerAngles.z.ToString());
		} else {
			parser.AddSetting(UOID, "localRotation_x", transform.localRotation.eulerAngles.x.ToString());
			parser.AddSetting(UOID, "localRotation_y", transform.localRotation.eulerAngles.y.ToString());
			parser.AddSetting(UOID, "localRotation_z", transform.localRotation.eulerAngles.z.ToString());
		}

		// Check if this is a truck, if so save associated variables
		if (is_truck) {
			// For a truck the FuelTank is optional. Without one, no _currentFuel key is written
			// for this section.
			TruckControls _tc = gameObject.GetComponent<TruckControls>();
			storage = _tc.storage;
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			if (_ft != null) {
				_currentFuel = _ft._currentFuel;
				parser.AddSetting(UOID, "_currentFuel", _currentFuel.ToString());
			}
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "is_vehicle", "true");
			parser.AddSetting(UOID, "is_implement", "false");
			parser.AddSetting(UOID, "category", "Trucks");
			_tc = null;
			_ft = null;
		}
		// Check if this is a tractor, if so save associated variables
		else if (is_tractor) {
			TractorControls _tc = gameObject.GetComponent<TractorControls>();
			// Unlike the truck branch, the tractor and combine branches read _currentFuel from the
			// FuelTank with no null check.
			storage = _tc.storage;
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			_currentFuel = _ft._currentFuel;
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "_currentFuel", _currentFuel.ToString());
			parser.AddSetting(UOID, "is_vehicle", "true");
			parser.AddSetting(UOID, "is_implement", "false");
			parser.AddSetting(UOID, "category", "Tractors");
			_tc = null;
			_ft = null;
		}

		// Check if this is a combine, if so save associated variables
		else if (is_combine) {
			CombineControls _cc = gameObject.GetComponent<CombineControls>();
			storage = _cc.storage;
			seed_type = _cc.seed_type;
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			_currentFuel = _ft._currentFuel;
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "seed_type", seed_type.ToString());
			parser.AddSetting(UOID, "_currentFuel", _currentFuel.ToString());
			parser.AddSetting(UOID, "is_vehicle", "true");
			parser.AddSetting(UOID, "is_implement", "false");
			parser.AddSetting(UOID, "category", "Combines");
			// The feeder and auger rotations are stored as local Euler angles in degrees, and Load
			// rebuilds them with Quaternion.Euler.
			parser.AddSetting(UOID, "feeder_rot_x", _cc.feeder.transform.localRotation.eulerAngles.x.ToString());
			parser.AddSetting(UOID, "feeder_rot_y", _cc.feeder.transform.localRotation.eulerAngles.y.ToString());
			parser.AddSetting(UOID, "feeder_rot_z", _cc.feeder.transform.localRotation.eulerAngles.z.ToString());
			parser.AddSetting(UOID, "auger_rot_x", _cc.auger.transform.localRotation.eulerAngles.x.ToString());
			parser.AddSetting(UOID, "auger_rot_y", _cc.auger.transform.localRotation.eulerAngles.y.ToString());
			parser.AddSetting(UOID, "auger_rot_z", _cc.auger.transform.localRotation.eulerAngles.z.ToString());
			_cc = null;
			_ft = null;
		}

		// Check if this is a planter, if so save associated variables
		else if (is_planter) {
			PlanterControls _pc = gameObject.GetComponent<PlanterControls>();
			storage = _pc.storage;
			seed_type = _pc.seed_type;
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "seed_type", seed_type.ToString());
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "true");
			// Both wings are saved under the left wing's check alone. A planter with no left wing
			// writes none of the six wing keys, and Load checks the same condition before reading
			// them.
			if (_pc.left_wing != null) {
				parser.AddSetting(UOID, "left_wing_rot_x", _pc.left_wing.transform.localRotation.eulerAngles.x.ToString());
				parser.AddSetting(UOID, "left_wing_rot_y", _pc.left_wing.transform.localRotation.eulerAngles.y.ToString());
				parser.AddSetting(UOID, "left_wing_rot_z", _pc.left_wing.transform.localRotation.eulerAngles.z.ToString());
				parser.AddSetting(UOID, "right_wing_rot_x", _pc.right_wing.transform.localRotation.eulerAngles.x.ToString());
				parser.AddSetting(UOID, "right_wing_rot_y", _pc.right_wing.transform.localRotation.eulerAngles.y.ToString());
				parser.AddSetting(UOID, "right_wing_rot_z", _pc.right_wing.transform.localRotation.eulerAngles.z.ToString());
			}
			_pc = null;
		}

		// Check if this is a disc, if so save associated variables
		else if (is_disc) {
			DiscControls _dc = gameObject.GetComponent<DiscControls>();
			storage = _dc.storage;
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "true");
			parser.AddSetting(UOID, "storage", storage.ToString());
			if (_dc.left_wing != null) {
				parser.AddSetting(UOID, "left_wing_rot_x", _dc.left_wing.transform.localRotation.eulerAngles.x.ToString());
				parser.AddSetting(UOID, "left_wing_rot_y", _dc.left_wing.transform.localRotation.eulerAngles.y.ToString());
				parser.AddSetting(UOID, "left_wing_rot_z", _dc.left_wing.transform.localRotation.eulerAngles.z.ToString());
				parser.AddSetting(UOID, "right_wing_rot_x", _dc.right_wing.transform.localRotation.eulerAngles.x.ToString());
				parser.AddSetting(UOID, "right_wing_rot_y", _dc.right_wing.transform.localRotation.eulerAngles.y.ToString());
				parser.AddSetting(UOID, "right_wing_rot_z", _dc.right_wing.transform.localRotation.eulerAngles.z.ToString());
			}
			_dc = null;
		}

		// Check if this is a trailer, if so save associated variables
		else if (is_trailer) {
			TrailerControls _tc = gameObject.GetComponent<TrailerControls>();
			animal_type = _tc.animal_type;
			storage = _tc.storage;
			seed_type = _tc.seed_type;
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "seed_type", seed_type.ToString());
			parser.AddSetting(UOID, "animal_type", animal_type.ToString());
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "true");
			if (_tc.is_livestocktrailer) {
				// The weights go under numbered keys in list order. Three animals, for example,
				// give animal_weight_0, animal_weight_1 and animal_weight_2.
				animal_weight = new float[_tc.animals.Count];
				int counter = 0;
				foreach(TrailerControls.Animal animal in _tc.animals) {
					animal_weight[counter] = animal.weight;
					parser.AddSetting(UOID, "animal_weight_" + counter, animal_weight[counter].ToString());
					counter++;
				}
			}
			// A header trailer always gets an attached_header_uoid key. It is an empty string when
			// no header is attached, and Load tells the two cases apart by the value's length.
			if (_tc.is_headertrailer) {
				if (_tc.attached_header != null) {
					parser.AddSetting(UOID, "attached_header_uoid", _tc.attached_header.GetComponent<SaveVehicle>().UOID);
				} else {
					parser.AddSetting(UOID, "attached_header_uoid", string.Empty);
				}
			}
			_tc = null;
		}

		// Check if this is a header, if so save associated variables
		else if (is_header) {
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "true");
		}

		// Check if this is a HaymakingBaler, if so save associated variables
		else if (is_haymaking) {
			HaymakingControls _hc = gameObject.GetComponent<HaymakingControls>();
			storage = _hc.storage;
			parser.AddSetting(UOID, "storage", storage.ToString());
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "true");
			// A baler also saves its wagon in the same run, because the wagon is referred to only
			// by UOID. The baler's section is written first and the file read again after the
			// wagon's Save, so the outer Save keeps the wagon's section when it copies the file.
			if (_hc.is_baler && _hc.attached_wagon != null) {
				// The wagon's UOID is written into the baler's section first, so the link survives
				// even though the wagon's own section is written by a different instance.
				parser.AddSetting(UOID, "attached_wagon_id", _hc.attached_wagon.GetComponent<SaveVehicle>().UOID);
				parser.SaveSettings();
				// The nested Save runs the whole sequence for the wagon, including its own copy to
				// vehicles.sav, before this outer call finishes.
				_hc.attached_wagon.GetComponent<SaveVehicle>().Save();
				// The file is reopened so that this parser holds the wagon's newly written
				// section. Otherwise the SaveSettings below would write the file back without it.
				parser = new IniParser(Application.persistentDataPath + "/temp_vehicles.sav");
			}
		}
		// The temp file is written before the copy below, so vehicles.sav only changes after the
		// settings have been saved.
		parser.SaveSettings();
		parser = null;

		// Save worked, overwrite main save file
		File.Copy(Application.persistentDataPath + "/temp_vehicles.sav", Application.persistentDataPath + "/vehicles.sav", true);
		Debug.Log("Saved: " + gameObject.name);
	}

	/// <summary>
	/// Restores the section named by the UOID this component already holds.
	/// </summary>
	public void Load() {
		Load (UOID);
	}

	/// <summary>
	/// Reads from vehicles.sav, the copy made by the last Save, not from the temp file. UOID is set
	/// first because every lookup below uses it as the section name.
	/// </summary>
	public void Load(string uoid) {
		Debug.Log("Loading: " + gameObject.name);
		// Load the INI file
		parser = new IniParser(Application.persistentDataPath + "/vehicles.sav");
		
		// Load UOID
		UOID = uoid;

		// Load transform
		Vector3 pos = new Vector3(float.Parse(parser.GetSetting(UOID, "position_x")),
		                          float.Parse(parser.GetSetting(UOID, "position_y")),
		                          float.Parse(parser.GetSetting(UOID, "position_z")));

		// The stored world position is applied directly. The rotation that follows is applied as a
		// local rotation.
		transform.position = pos;
		
		Vector3 rot = new Vector3(float.Parse(parser.GetSetting(UOID, "localRotation_x")),
		                          float.Parse(parser.GetSetting(UOID, "localRotation_y")),
		                          float.Parse(parser.GetSetting(UOID, "localRotation_z")));

		transform.localRotation = Quaternion.Euler(rot);
		
		// Check if this is a truck, if so load associated variables
		if (is_truck) {
			TruckControls _tc = gameObject.GetComponent<TruckControls>();
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			_tc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			if (_ft != null) {
				// TryParse does not throw on a missing or malformed value; it sets _currentFuel to
				// 0 instead. This differs from the tractor and combine branches, which use
				// float.Parse.
				float.TryParse(parser.GetSetting(UOID, "_currentFuel"), out _ft._currentFuel);
			}
			_tc = null;
		}
		// Check if this is a tractor, if so load associated variables
		else if (is_tractor) {
			TractorControls _tc = gameObject.GetComponent<TractorControls>();
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			_tc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			if (_ft != null) {
				// On loading, the tractor branch skips fuel when there is no FuelTank, even though
				// its Save path reads the tank unconditionally.
				_ft._currentFuel = float.Parse(parser.GetSetting(UOID, "_currentFuel"));
			}
			_tc = null;
		}
		
		// Check if this is a combine, if so load associated variables
		else if (is_combine) {
			CombineControls _cc = gameObject.GetComponent<CombineControls>();
			FuelTank _ft = gameObject.GetComponent<FuelTank>();
			_cc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			if (_ft != null) {
				_ft._currentFuel = float.Parse(parser.GetSetting(UOID, "_currentFuel"));
			}
			_cc.seed_type = int.Parse(parser.GetSetting(UOID, "seed_type"));
			
			Vector3 feeder_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "feeder_rot_x")),
			                                 float.Parse(parser.GetSetting(UOID, "feeder_rot_y")),
			                                 float.Parse(parser.GetSetting(UOID, "feeder_rot_z")));
			_cc.feeder.transform.localRotation = Quaternion.Euler(feeder_rot);

			Vector3 auger_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "auger_rot_x")),
			                                 float.Parse(parser.GetSetting(UOID, "auger_rot_y")),
			                                 float.Parse(parser.GetSetting(UOID, "auger_rot_z")));
			_cc.auger.transform.localRotation = Quaternion.Euler(auger_rot);
			_cc = null;
		}
		
		// Check if this is a planter, if so load associated variables
		else if (is_planter) {
			PlanterControls _pc = gameObject.GetComponent<PlanterControls>();
			_pc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			_pc.seed_type = int.Parse(parser.GetSetting(UOID, "seed_type"));

			if (_pc.left_wing != null) {
				Vector3 left_wing_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "left_wing_rot_x")),
				                                    float.Parse(parser.GetSetting(UOID, "left_wing_rot_y")),
				                                    float.Parse(parser.GetSetting(UOID, "left_wing_rot_z")));
				_pc.left_wing.transform.localRotation = Quaternion.Euler(left_wing_rot);
				
				Vector3 right_wing_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "right_wing_rot_x")),
				                                     float.Parse(parser.GetSetting(UOID, "right_wing_rot_y")),
				                                     float.Parse(parser.GetSetting(UOID, "right_wing_rot_z")));
				_pc.right_wing.transform.localRotation = Quaternion.Euler(right_wing_rot);
			}
			_pc = null;
		}
		
		// Check if this is a disc, if so load associated variables
		else if (is_disc) {
			DiscControls _dc = gameObject.GetComponent<DiscControls>();
			// A null from GetSetting is taken to mean the storage key is absent, and in that case
			// the disc keeps its current storage value.
			if (parser.GetSetting(UOID, "storage") != null) {
				_dc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			}
			
			if (_dc.left_wing != null) {
				Vector3 left_wing_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "left_wing_rot_x")),
				                                    float.Parse(parser.GetSetting(UOID, "left_wing_rot_y")),
				                                    float.Parse(parser.GetSetting(UOID, "left_wing_rot_z")));
				_dc.left_wing.transform.localRotation = Quaternion.Euler(left_wing_rot);
				
				Vector3 right_wing_rot = new Vector3(float.Parse(parser.GetSetting(UOID, "right_wing_rot_x")),
				                                     float.Parse(parser.GetSetting(UOID, "right_wing_rot_y")),
				                                     float.Parse(parser.GetSetting(UOID, "right_wing_rot_z")));
				_dc.right_wing.transform.localRotation = Quaternion.Euler(right_wing_rot);
			}
			_dc = null;
		}
		
		// Check if this is a trailer, if so load associated variables
		else if (is_trailer) {
			TrailerControls _tc = gameObject.GetComponent<TrailerControls>();
			_tc.animal_type = int.Parse(parser.GetSetting(UOID, "animal_type"));
			_tc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			_tc.seed_type = int.Parse(parser.GetSetting(UOID, "seed_type"));

			// The loop count comes from storage, not from a saved count of animals. With storage
			// 3, it reads animal_weight_0 to animal_weight_2. With storage 2.5, it also reads
			// three weights, because 2 < 2.5 still holds.
			if (_tc.is_livestocktrailer && _tc.storage > 0) {
				for (int i = 0; i < _tc.storage; i++) {
					_tc.AddSavedAnimal(float.Parse(parser.GetSetting(UOID, "animal_weight_" + i)));
				}
			}

			if (_tc.is_headertrailer) {
				// The empty string that Save writes when no header is attached fails this length
				// test, so header_uoid is left unchanged.
				if (parser.GetSetting(UOID, "attached_header_uoid").Length > 2) {
					_tc.header_uoid = parser.GetSetting(UOID, "attached_header_uoid");
				}
			}
			_tc = null;
		}

		// Check if this is a HaymakingBaler, if so load associated variables
		else if (is_haymaking) {
			HaymakingControls _hc = gameObject.GetComponent<HaymakingControls>();
			_hc.storage = float.Parse(parser.GetSetting(UOID, "storage"));
			// A baler only relinks its wagon when LCS.hay_wagons already holds wagon objects.
			// Otherwise attached_wagon is left as it was.
			if (_hc.is_baler) {
				// Get attached wagon from UOID
				if (_hc.LCS.hay_wagons.Count > 0) {
					string _uoid = parser.GetSetting(UOID, "attached_wagon_id");
					foreach (GameObject wagon in _hc.LCS.hay_wagons) {
						// The stored id is upper-cased before comparing, but the wagon's UOID is
						// compared exactly as it is. The first wagon that matches is taken, and if
						// none matches, nothing is linked.
						if (wagon.GetComponent<SaveVehicle>().UOID.Equals(_uoid.ToUpper())) {
							_hc.attached_wagon = wagon;
							_hc.wagon_controls = wagon.GetComponent<HaymakingControls>();
							break;
						}
					}
				}
			}
		}
		parser = null;
		Debug.Log("Loaded: " + gameObject.name);
	}
	
	/// <summary>
	/// Destroy does nothing unless the temp file already exists. It sets this UOID's section to
	/// neither vehicle nor implement rather than removing it. Because it does not copy the file,
	/// vehicles.sav only picks up the change at the next Save's copy.
	/// </summary>
	public void Destroy() {
		if (File.Exists(Application.persistentDataPath + "/temp_vehicles.sav")) {
			parser = new IniParser(Application.persistentDataPath + "/temp_vehicles.sav");
			parser.AddSetting(UOID, "is_vehicle", "false");
			parser.AddSetting(UOID, "is_implement", "false");
			parser.SaveSettings();
			parser = null;
		}
	}
}
