// Stand-in for UnityEngine's rendering holders: Renderer, Material, Light, Camera, RenderSettings (plain: hold state, draw nothing).
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		// No culling: a renderer is seen while it is enabled on an active object.
		public bool isVisible {
			get { return enabled && go != null && go.activeInHierarchy; }
		}
		// Size of the drawn mesh in the object's own space; `bounds` is built from it.
		public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
		Material[] mats = new Material[0];

		// Kept and returned by reference, so edits made in place stick.
		public Material[] sharedMaterials {
			get { return mats; }
			set { mats = value == null ? new Material[0] : value; }
		}
		public Material sharedMaterial {
			get { return mats.Length > 0 ? mats[0] : null; }
			set {
				Material[] m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
				m[0] = value;
				mats = m;
			}
		}
		public Material material {
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}

		// World-space box around the rotated, scaled local bounds.
		public Bounds bounds {
			get {
				Transform t = transform;
				Vector3 s = t.lossyScale, e = localBounds.extents;
				Vector3 ax = t.rotation * new Vector3(e.x * s.x, 0f, 0f);
				Vector3 ay = t.rotation * new Vector3(0f, e.y * s.y, 0f);
				Vector3 az = t.rotation * new Vector3(0f, 0f, e.z * s.z);
				Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
					Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
					Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(t.TransformPoint(localBounds.center), ext * 2f);
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Material : Object {
		System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();

		public Material (string name) {
			this.name = name;
		}
		public void SetFloat (string propertyName, float value) {
			floats[propertyName] = value;
		}
		public float GetFloat (string propertyName) {
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}
	}

	public enum LightType { Directional, Point }

	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public float intensity = 1f;
	}

	public class Camera : Behaviour {
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled Camera on an active scene object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
	}

	public static class RenderSettings {
		public static Material skybox;
	}
}
