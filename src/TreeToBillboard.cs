using UnityEngine;
using System.Collections;

/// <summary>
/// Lights the object from straight above, places a copy at the origin, then saves the main camera's
/// view of it to a PNG.
/// </summary>
public class TreeToBillboard : MonoBehaviour {
	public GameObject objectToRender; // assign a game object in the inspector, this code will snap a pic of it framing it in the camera and then save it to a png
	public int imageWidth = 512;
	public int imageHeight = 512;
	GameObject theTree; // the copy at the origin that the camera frames

	// Use this for initialization
	void Start () {

		//check if the object is set
		if (!objectToRender) {
			return;
		} else {
			//create a light so the bush renders properly. Its a bit dark with just ambient light
			GameObject theLight = new GameObject("The Light");
			Light lightComp = theLight.AddComponent<Light>();
			lightComp.type = LightType.Directional;
			theLight.transform.position = new Vector3(0, 100, 0);
			theLight.transform.localEulerAngles = new Vector3(90, 0, 0);
			
			//instatiate the tree
			theTree = (GameObject)Instantiate(objectToRender, Vector3.zero, Quaternion.Euler(0,0,0));
			
			StartCoroutine("ConvertToImage"); //run the coroutine


		}
		

	}
	
	IEnumerator ConvertToImage()
	{
		//setup
		Camera cam = Camera.main;
		cam.orthographic = true; // make it an orthographic camera
		
		// calc the aspect ratio
		float rw = imageWidth;
		// Fractions of the screen. A 512 image on a 1024 screen gives 0.5, so the camera draws
		// into the lower-left 512 pixels that ReadPixels reads.
		rw /= Screen.width;
		
		float rh = imageHeight;
		rh /= Screen.height;
		
		cam.rect = new Rect(0, 0, rw, rh); //position the camera around the viewport area
		
		// adjust the clip panes and camera size to fit the copy, the camera kept at its distance but centred on it
		Bounds bb = theTree.GetComponent<Renderer>().bounds;
		cam.transform.position = new Vector3(bb.center.x, bb.center.y, cam.transform.position.z);
		cam.nearClipPlane = 0.5f;
		
		// Reaches the origin plane from a camera on negative z, plus the object's depth and a
		// 10-unit margin.
		cam.farClipPlane = -cam.transform.position.z + 10 + bb.max.z;
		
		// The larger half-extent plus 1% padding. Bounds 8 tall by 4 wide give 4.04.
		cam.orthographicSize = 1.01f * Mathf.Max( ( (bb.max.y-bb.min.y)/2), ( (bb.max.x-bb.min.x)/2) );
		
		// ready to render
		yield return new WaitForEndOfFrame();
		
		Texture2D tex = new Texture2D(imageWidth, imageHeight, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, imageWidth, imageHeight), 0, 0);
		tex.Apply();
		
		//set all alpha to 1 first
		for (int y = 0; y < imageHeight; y++) {
			
			for (int x = 0; x < imageWidth; x++) {
				Color c = tex.GetPixel(x, y);
				// Makes every pixel opaque, so only background matches become transparent.
				c.a = 1;
				tex.SetPixel( x,  y,  c);
			}
		}
		tex.Apply();
		
		//now make the background color in the camera transparent
		
		Color bCol = cam.backgroundColor;
		Color alpha = bCol;
		alpha.a = 0;
	
		for (int y = 0; y < imageHeight; y++) {

			for (int x = 0; x < imageWidth; x++) {
				
				Color c = tex.GetPixel(x, y);
				// A match within one 8-bit step (the texture holds 8-bit channels), so blended edge
				// pixels stay opaque.
				if ( Mathf.Abs(c.r - bCol.r) < 1f/255 && Mathf.Abs(c.g - bCol.g) < 1f/255 && Mathf.Abs(c.b - bCol.b) < 1f/255)
				{
					tex.SetPixel( x,  y,  alpha);
				}
			}
		}
		tex.Apply();
		
		// encode to png and save
		var bytes = tex.EncodeToPNG();
		// The PNG bytes are already encoded, so the texture can be freed before the write.
		Destroy(tex);	
		
		
		//save it in the trees models folder - you'll probably need to refresh in the Assets manager
		System.IO.File.WriteAllBytes("Assets/Imports/Models/Scenery/Trees/" + objectToRender.name + ".png", bytes);
	}
}
