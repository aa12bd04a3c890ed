/*
 * While visible, at most about once a second, turns the object toward the main camera at ground
 * level when the camera's local z is below 3.
 */
using UnityEngine;

public class FoliageRotate : MonoBehaviour
{
	private float time;
	void Start()
	{

	}

	void Update()
	{
		if (renderer.isVisible)
		{
			time += Time.deltaTime;
			if (time > 1)
			{
				if (transform.InverseTransformPoint(Camera.main.transform.position).z < 3)
				{
					transform.LookAt(new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z));
				}

				time = 0;
			}
		}
	 
	}
}
