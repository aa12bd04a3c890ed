/*
 * Runs one animal as a per-frame state machine on next_move: -1 waits, 0 picks a random action, 1
 * to 3 walk, trot or run to the next waypoint, and 4 to 6 eat, rest or pose. Walk, Trot and Run
 * share cur_speed and the idling, walking, trotting and running flags, so speed ramps carry across
 * frames and distance bands. Every action ends by setting next_move to -1, and move_wait_timer
 * then counts up to 5 before the next pick. The trigger callbacks set animal_collision, which
 * halts or cancels moves.
 */
using UnityEngine;

public class AnimalController : MonoBehaviour {

	public string animal_type;
	public bool canWalk;
	public bool canTrot;
	public bool canRun;
	public bool canEat;
	public bool canRest;
	public bool canPose;
	public Transform[] waypoints;
	/// <summary>
	/// Start sets this to the last waypoint, so the first move heads to waypoints[0].
	/// </summary>
	public Vector3 current_waypoint;
	public Quaternion newdir;
	public float cur_speed;
	public float run_speed = 10;
	public float trot_speed = 5;
	public float walk_speed = 2;
	/// <summary>
	/// Distance bands used by Run: beyond run_distance it runs, beyond trot_distance it trots,
	/// beyond walk_distance it walks, otherwise it has arrived.
	/// </summary>
	public float run_distance = 30;
	public float trot_distance = 10;
	public float walk_distance = 0.5f;

	public bool idling;
	public bool walking;
	public bool trotting;
	public bool running;
	public bool eating;
	public bool resting;
	public bool posing;
	/// <summary>
	/// Starts at 0, so the first Update picks an action at once.
	/// </summary>
	public int next_move;
	public float move_wait_timer;
	public float eat_timer;
	public float rest_timer;

	public bool animal_collision;

	void Start () {
		if (waypoints.Length > 0){
			current_waypoint = (waypoints[waypoints.Length - 1]).position;
		}
		// The first wait runs from this value up to 5, so it lasts 1 to 10 seconds and staggers
		// animals; later waits restart from 0 and last about 5 seconds.
		move_wait_timer = Random.Range(-5f,4f);
	}
	void Update () {
		if (next_move == -1){
			move_wait_timer += Time.deltaTime;
		}
		if (move_wait_timer > 5) {
			move_wait_timer = 0;
			next_move = 0;
		}
		if (next_move == 0){
			// Integer Random.Range excludes the upper bound, giving -1 to 6, so about one pick in
			// eight is another wait.
			next_move = Random.Range(-1,7);


			if (next_move == 1 && canWalk || next_move == 2 && canTrot || next_move == 3 && canRun){

				if (!animal_collision){
					// The waypoint advances once, at pick time: the current target is found by
					// Vector3 equality and the next one is taken, wrapping to index 0; with no
					// match the target stays.
					for (int i = 0; i < waypoints.Length; i++){
						if (current_waypoint == waypoints[i].position){
							if (i == waypoints.Length - 1){
								current_waypoint = waypoints[0].position;
							}else{
								current_waypoint = waypoints[i+1].position;
							}
							break;
						}
					}
				}else{
					next_move = -1;
				}
			}else
			if (next_move == 4){
				eat_timer = Random.Range(10f,50f);
			}else
			if (next_move == 5){
				rest_timer = Random.Range(10f,50f);
			}
		}

		if (next_move == 1){
			// Each block below follows one pattern: act while allowed, otherwise cross-fade to
			// Idle and set next_move to 0 so the next frame picks again with no wait; a collision
			// arising mid-move takes this path too.
			if (canWalk && !animal_collision){
				Walk();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}
		}
		if (next_move == 2){
			if (canTrot && !animal_collision){
				Trot();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}
		}
		if (next_move == 3){
			if (canRun && !animal_collision){
				Run ();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}

		}
		if (next_move == 4){
			if (canEat){
				Eat_Drink();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}
		}
		if (next_move == 5){
			if (canRest){
				Rest();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}
		}
		if (next_move == 6){
			if (canPose){
				Pose ();
			}else{
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true;
				next_move = 0;
			}
		}
	}

	public void Walk () {
		newdir = Quaternion.LookRotation(current_waypoint - transform.position);

		// The ramp follows the previous frame's state: from idle the speed decays to 0, so the
		// first frame only switches state; walking climbs 2 per second to walk_speed (0 to 2 in
		// one second) or, coming from a faster band, drops 1 per second to walk_speed.
		if (idling){
			cur_speed = cur_speed - Time.deltaTime*0.5f;
			cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
		}else
		if (walking) {
			if (cur_speed < walk_speed){
				cur_speed = cur_speed + Time.deltaTime*2;
				cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
			} else
			if (cur_speed > walk_speed){
				cur_speed = cur_speed - Time.deltaTime*1;
				cur_speed = Mathf.Clamp(cur_speed, walk_speed, trot_speed);
			} 
		}

		if (Vector3.Distance(transform.position, current_waypoint) > walk_distance){
			if (!animation.IsPlaying("Walk")){
				animation.CrossFade("Walk",1);
			}
			walking = true; idling = false; trotting = false; running = false;
			// Translate moves along the local forward axis, and the Slerp turns that axis toward
			// the waypoint at a rate scaled by cur_speed.
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else{
			// Arrival stops dead and hands control back to Update's wait; the !idling guard makes
			// it run once.
			if (!idling){
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true; walking = false; trotting = false; running = false;
				cur_speed = 0;
				next_move = -1;
			}
		}
	}


	public void Trot () {
		newdir = Quaternion.LookRotation(current_waypoint - transform.position);

		if (idling){
			cur_speed = cur_speed - Time.deltaTime*0.5f;
			cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
		}else
		if (walking) {
			if (cur_speed < walk_speed){
				cur_speed = cur_speed + Time.deltaTime*2;
				cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
			} else
			if (cur_speed > walk_speed){
				cur_speed = cur_speed - Time.deltaTime*1;
				cur_speed = Mathf.Clamp(cur_speed, walk_speed, trot_speed);
			} 
		}else
		if (trotting){
			if (cur_speed < trot_speed){
				cur_speed = cur_speed + Time.deltaTime*4;
				cur_speed = Mathf.Clamp(cur_speed, 0, trot_speed);
			} else
				if (cur_speed > trot_speed){
					cur_speed = cur_speed - Time.deltaTime*5;
					cur_speed = Mathf.Clamp(cur_speed, trot_speed, run_speed);
				} 
		}

		// Beyond trot_distance it trots, reaching 5 from 0 in 1.25 seconds; nearer, the walking
		// ramp brings 5 down to 2 over 3 seconds before arrival.
		if (Vector3.Distance(transform.position, current_waypoint) > trot_distance){
			if (!animation.IsPlaying("Trot")){
				animation.CrossFade("Trot",1);
			}
			trotting = true; idling = false; walking = false; running = false;
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else
		if (Vector3.Distance(transform.position, current_waypoint) > walk_distance){
			if (!animation.IsPlaying("Walk")){
				animation.CrossFade("Walk",1);
			}
			walking = true; idling = false; trotting = false; running = false;
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else{
			if (!idling){
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true; walking = false; trotting = false; running = false;
				cur_speed = 0;
				next_move = -1;
			}
		}
	}

	public void Run () {
		newdir = Quaternion.LookRotation(current_waypoint - transform.position);

		if (idling){
			cur_speed = cur_speed - Time.deltaTime*0.5f;
			cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
		}else
		if (walking) {
			if (cur_speed < walk_speed){
				cur_speed = cur_speed + Time.deltaTime*2;
				cur_speed = Mathf.Clamp(cur_speed, 0, walk_speed);
			} else
			if (cur_speed > walk_speed){
				cur_speed = cur_speed - Time.deltaTime*1;
				cur_speed = Mathf.Clamp(cur_speed, walk_speed, trot_speed);
			} 
		}else
		if (trotting){
			if (cur_speed < trot_speed){
				cur_speed = cur_speed + Time.deltaTime*4;
				cur_speed = Mathf.Clamp(cur_speed, 0, trot_speed);
			} else
			if (cur_speed > trot_speed){
				cur_speed = cur_speed - Time.deltaTime*5;
				cur_speed = Mathf.Clamp(cur_speed, trot_speed, run_speed);
			} 
		}else
		if (running){
			if (cur_speed < run_speed){
				cur_speed = cur_speed + Time.deltaTime*5.5f;
				cur_speed = Mathf.Clamp(cur_speed, 0, run_speed);
			} else
			if (cur_speed > run_speed){
				cur_speed = cur_speed - Time.deltaTime*6.5f;
				cur_speed = Mathf.Clamp(cur_speed, run_speed, run_speed+5);
			} 
		}

		// With the defaults: run until 30 units away, then the trotting ramp drops 10 to 5 in one
		// second, then walking drops 5 to 2 over 3 seconds, stopping within 0.5.
		if (Vector3.Distance(transform.position, current_waypoint) > run_distance){
			if (!animation.IsPlaying("Run")){
				animation.CrossFade("Run",1);
			}
			running = true; idling = false; walking = false; trotting = false;
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else
		if (Vector3.Distance(transform.position, current_waypoint) > trot_distance){
			if (!animation.IsPlaying("Trot")){
				// Without a trot, the Run animation covers this band while speed follows the
				// trotting ramp.
				if (canTrot){
					animation.CrossFade("Trot",1);
				}else{
					animation.CrossFade("Run",1);
				}
			}
			trotting = true; idling = false; walking = false; running = false;
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else
		if (Vector3.Distance(transform.position, current_waypoint) > walk_distance){
			if (!animation.IsPlaying("Walk")){
				animation.CrossFade("Walk",1);
			}
			walking = true; idling = false; trotting = false; running = false;
			transform.Translate(Vector3.forward*Time.deltaTime*cur_speed);
			transform.rotation = Quaternion.Slerp(transform.rotation, newdir, Time.deltaTime*1*cur_speed);
		}else{
			if (!idling){
				if (!animation.IsPlaying("Idle")){
					animation.CrossFade("Idle",1);
				}
				idling = true; walking = false; trotting = false; running = false;
				cur_speed = 0;
				next_move = -1;
			}
		}
	}

	public void Eat_Drink () {
		if (!animation.IsPlaying("Eat_Drink")){
			animation.CrossFade("Eat_Drink",1);
		}
		idling = false; eating = true;
		// Counts down the 10 to 50 seconds chosen at pick time, then returns to idle and the wait.
		eat_timer = eat_timer - Time.deltaTime;
		if (eat_timer <= 0){
			if (!animation.IsPlaying("Idle")){
				animation.CrossFade("Idle",1);
			}
			eating = false; idling = true;
			next_move = -1;
		}
	}

	public void Rest () {
		if (!animation.IsPlaying("Rest")){
			animation.CrossFade("Rest",1);
		}
		idling = false; resting = true;
		rest_timer = rest_timer - Time.deltaTime;
		if (rest_timer <= 0){
			if (!animation.IsPlaying("Idle")){
				animation.CrossFade("Idle",1);
			}
			idling = true; resting = false;
			next_move = -1;
		}
	}

	public void Pose () {
		if (!animation.IsPlaying("Pose")){
			animation.CrossFade("Pose",1);
		}
		idling = false; posing = true;
		// Pose lasts a single call: the Idle request and the return to -1 follow in the same
		// frame.
		if (!animation.IsPlaying("Idle")){
			animation.CrossFade("Idle",1);
		}
			idling = true; posing = false;
			next_move = -1;

	}

	void OnTriggerEnter(Collider other){
		// Only objects whose name contains animal_type count. Touching one that is idling, eating,
		// resting or posing blocks moves; touching a moving one clears the flag.
		if (other.gameObject.name.Contains(animal_type)){
			AnimalController AC = other.gameObject.GetComponent("AnimalController") as AnimalController;
			if (AC.idling || AC.eating || AC.resting || AC.posing){
				animal_collision = true;
			}else{
				animal_collision = false;
			}
		}
	}
	void OnTriggerExit(){
		// Any exit clears the flag, whichever collider left.
		animal_collision = false;
	}
}
