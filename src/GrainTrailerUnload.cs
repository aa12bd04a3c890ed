/*
 * Moves grain into and out of the trailer that owns this object, choosing the action each physics
 * step by the name of the overlapping trigger. A combine's auger_trigger or another trailer's
 * wagon_auger_trigger fills this trailer. A grain_elevator_trigger sells its grain, and a
 * grain_bin_trigger adds it to the level controller's bin totals once unload_grain is set. The
 * unloading flag records whether a transfer ran in the current step, so particles start only when
 * it turns on and effects stop when it turns off. OnTriggerExit clears the flag along with the
 * cached source.
 */
using UnityEngine;

public class GrainTrailerUnload : MonoBehaviour {
	public TrailerControls TCS;
	public TrailerControls OTCS;
	public CombineControls CCS;
	public bool unloading;
	
	void Start() {
		// The trailer script sits on the root object, and every branch below reads and writes its
		// storage and seed_type.
		TCS = transform.root.GetComponent<TrailerControls>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerStay(Collider other) {
		if(other == null) { return; }
		
		if (other.gameObject.name.Equals("auger_trigger")) {
			if (other.transform.root.GetComponent<CombineControls>() != null) {
				CCS = other.transform.root.GetComponent<CombineControls>();
				if (CCS) {
					// received from combine
					if (CCS.storage > 0.0f && TCS.storage < TCS.max_storage) {
						// A seed_type of 0 marks an empty trailer that accepts any crop. Otherwise
						// the source's crop must match, and the trailer takes the source's type as
						// soon as grain flows.
						if (TCS.seed_type == 0 || CCS.seed_type == TCS.seed_type) {
							if (!unloading) {
								other.particleSystem.Play();
								if (CCS.auger_audio != null && !CCS.auger_audio.isPlaying) {
									CCS.auger_audio.Play();
								}
							}
							unloading = true;
							TCS.seed_type = CCS.seed_type;
							// Only what fits in the trailer leaves the source.
							float moved = Mathf.Min(100.0f * Time.deltaTime, TCS.max_storage - TCS.storage);
							TCS.storage += moved;
							TCS.storage = Mathf.Clamp(TCS.storage, 0, TCS.max_storage);
							// Example: max_storage 500, storage 499 and deltaTime 0.02 give min(2,
							// 1) = 1, so the source loses 1 unit, not 2, and the total is
							// conserved.
							CCS.storage -= moved;
							CCS.storage = Mathf.Clamp(CCS.storage, 0, CCS.max_storage);
						} else {
							TCS.LCS.ShowMessage("Can't Mix Grain Types");
							unloading = false;
							if (CCS.auger_audio != null) {
								CCS.auger_audio.Stop();
							}
						}
					} else {
						unloading = false;
						if(CCS.auger_audio != null) {
							CCS.auger_audio.Stop();
						}
					}
				} else {
					unloading = false;
					if (CCS.auger_audio != null) {
						CCS.auger_audio.Stop();
					}
				}
				// Stopping here as well covers every path that left unloading false this step,
				// including a crop mismatch.
				if (!unloading) {
					other.particleSystem.Stop();
					if(CCS.auger_audio != null) {
						CCS.auger_audio.Stop();
					}
				}
			}
				
		} else if (other.gameObject.name.Equals("wagon_auger_trigger")) {
			if (other.transform.root.GetComponent<TrailerControls>() != null) {
				OTCS = other.transform.root.GetComponent<TrailerControls>();
				if (OTCS) {
					// received from attached grain trailer
					if (OTCS.storage > 0.0f && TCS.storage < TCS.max_storage) {
						if (TCS.seed_type == 0 || OTCS.seed_type == TCS.seed_type) {
							if (!unloading) {
								other.particleSystem.Play();
								if (OTCS.auger_audio != null && !OTCS.auger_audio.isPlaying) {
									OTCS.auger_audio.Play();
								}
							}
							unloading = true;
							TCS.seed_type = OTCS.seed_type;
							// Only what fits in the trailer leaves the source.
							float moved = Mathf.Min(100.0f * Time.deltaTime, TCS.max_storage - TCS.storage);
							TCS.storage += moved;
							TCS.storage = Mathf.Clamp(TCS.storage, 0, TCS.max_storage);
							OTCS.storage -= moved;
							OTCS.storage = Mathf.Clamp(OTCS.storage, 0, OTCS.max_storage);
						} else {
							TCS.LCS.ShowMessage("Can't Mix Grain Types");
							unloading = false;
							if (OTCS.auger_audio != null) {
								OTCS.auger_audio.Stop();
							}
						}
					} else {
						unloading = false;
						if (OTCS.auger_audio != null) {
							OTCS.auger_audio.Stop();
						}
					}
				} else {
					unloading = false;
					if (OTCS.auger_audio != null) {
						OTCS.auger_audio.Stop();
					}
				}
				if (!unloading) {
					other.particleSystem.Stop();
					if (OTCS.auger_audio != null) {
						OTCS.auger_audio.Stop();
					}
				}
			}
				
		} else if (other.gameObject.name.Equals("grain_elevator_trigger")) {
			if (TCS.storage > 0.0f) {
				if (!unloading) {
					this.gameObject.particleSystem.Play();
				}
				unloading = true;
				if (TCS.grain_unloading != null && !TCS.grain_unloading.isPlaying) {
					TCS.grain_unloading.Play();
				}
				// Grain leaves at 100 units per second. It is paid at grain_price times that
				// crop's market factor for the same amount, with codes 1, 2 and 3 using the corn,
				// wheat and soybeans markets.
				TCS.storage -= 100.0f * Time.deltaTime;
				TCS.storage = Mathf.Clamp(TCS.storage, 0, TCS.max_storage);
				// sell
				if (TCS.seed_type == 1) {
					TCS.LCS.AddMoney(TCS.LCS.grain_price*TCS.LCS.corn_market*100f*Time.deltaTime);
				}
				else if (TCS.seed_type == 2) {
					TCS.LCS.AddMoney(TCS.LCS.grain_price*TCS.LCS.wheat_market*100f*Time.deltaTime);
				}
				else if (TCS.seed_type == 3) {
					TCS.LCS.AddMoney(TCS.LCS.grain_price*TCS.LCS.soybeans_market*100f*Time.deltaTime);
				}
				// reset seed type
				if (TCS.storage == 0.0f) { TCS.seed_type = 0; }
			} else {
				unloading = false;
				if (TCS.grain_unloading != null) {
					TCS.grain_unloading.Stop();
				}
			}
			if (!unloading) {
				this.gameObject.particleSystem.Stop();
				if (TCS.grain_unloading != null) {
					TCS.grain_unloading.Stop();
				}
			}
			
		} else if (other.gameObject.name.Equals("grain_bin_trigger")) {
			// The unload button shows only while the player is in a vehicle towing this trailer.
			// The transfer below also waits for the controller's unload_grain flag.
			if (TCS.LCS.inside_vehicle && TCS.LCS.implement_attached == TCS.transform.root.gameObject) {
				TCS.LCS.button_unload_grain.SetActive(true);
			} else {
				TCS.LCS.button_unload_grain.SetActive(false);
			}
			if (TCS.storage > 0.0f && TCS.LCS.unload_grain) {
				if (!unloading) {
					this.gameObject.particleSystem.Play();
				}
				unloading = true;
				if (TCS.grain_unloading != null && !TCS.grain_unloading.isPlaying) {
					TCS.grain_unloading.Play();
				}
				TCS.storage -= 100.0f * Time.deltaTime;
				TCS.storage = Mathf.Clamp(TCS.storage, 0, TCS.max_storage);
				// store
				if (TCS.seed_type == 1) {
					// The bin total for the trailer's crop code grows by 100 units per second.
					TCS.LCS.grain_bin_corn_amount += 100.0f * Time.deltaTime;
				}
				else if (TCS.seed_type == 2) {
					TCS.LCS.grain_bin_wheat_amount += 100.0f * Time.deltaTime;
				}
				else if (TCS.seed_type == 3) {
					TCS.LCS.grain_bin_soybeans_amount += 100.0f * Time.deltaTime;
				}
				// reset seed type
				if (TCS.storage == 0.0f) { TCS.seed_type = 0; }
			} else {
				unloading = false;
				if (TCS.grain_unloading != null) {
					TCS.grain_unloading.Stop();
				}
			}
			if (!unloading) {
				// Because unload_grain is cleared once the transfer stops, a new unload needs the
				// flag set again.
				TCS.LCS.unload_grain = false;
				this.gameObject.particleSystem.Stop();
				if (TCS.grain_unloading != null) {
					TCS.grain_unloading.Stop();
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other == null) { return; }
		
		// Leaving a source trigger drops the cached script and resets unloading, so the next Stay
		// starts the particles and sound afresh.
		if (other.gameObject.name.Equals("auger_trigger")) {
			if (other.particleSystem != null) {
				other.particleSystem.Stop();
			}
			if (CCS) {
				if (CCS.auger_audio != null) {
					CCS.auger_audio.Stop();
				}
				CCS = null;
			}
			unloading = false;
			
		} else if (other.gameObject.name.Equals("wagon_auger_trigger")) {
			if (other.particleSystem != null) {
				other.particleSystem.Stop();
			}
			if (OTCS) {
				if (OTCS.auger_audio != null) {
					OTCS.auger_audio.Stop();
				}
				OTCS = null;
			}
			unloading = false;
			
		} else if (other.gameObject.name.Equals("grain_elevator_trigger")) {
			this.gameObject.particleSystem.Stop();
			if (TCS.grain_unloading != null) {
				TCS.grain_unloading.Stop();
			}
			unloading = false;
			
		} else if (other.gameObject.name.Equals("grain_bin_trigger")) {
			// Leaving the bin clears the request and hides the button, so neither carries over to
			// another bin.
			TCS.LCS.unload_grain = false;
			TCS.LCS.button_unload_grain.SetActive(false);
			this.gameObject.particleSystem.Stop();
			if (TCS.grain_unloading != null) {
				TCS.grain_unloading.Stop();
			}
			unloading = false;
		}
	}
}
