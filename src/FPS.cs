/*
 * Shows the average frames per second on this object's UILabel, refreshed every half second of
 * LevelController's real_deltatime, together with the screen height.
 */
using UnityEngine;

public class FPS : MonoBehaviour 
{
	public GameObject LevelController;	
	public LevelController LCS;	
	
	private float accum = 0f;
	private float frames = 0f;
	private float timeleft;	
	private UILabel label;
	private float updateInterval = 0.5f;
	public float prev_dt = 30f;

	
	// Use this for initialization
	void Start()
	{
		LevelController = GameObject.FindGameObjectWithTag("LevelController");
		LCS = LevelController.GetComponent<LevelController>();
		
		timeleft = updateInterval;
		label = GetComponent<UILabel>();
	}
	
	
	// Update is called once per frame
	void Update ()
	{		
		timeleft -= LCS.real_deltatime;
		// This averages the per-frame rates rather than dividing frames by elapsed time, so frames
		// of 0.02 s and 0.04 s give (50 + 25) / 2 = 37.5, shown as 38.
		accum += (1f / LCS.real_deltatime);
		frames += 1f;
		
		if(timeleft <= 0f) 
		{
			label.text = string.Empty + (accum/frames).ToString("f0") + "FPS @ (" + Screen.height + ")";
			timeleft = updateInterval;
			accum = 0f;
			frames = 0f;		
		}        
	}
}
