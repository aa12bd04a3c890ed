// Stand-in for UnityEngine's physics (plain, written from this project's callers): bodies, colliders, joints, triggers, OverlapSphere.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public enum RigidbodyInterpolation {
		None, Interpolate
	}

	/// <summary>
	/// Only settings are held here: no gravity, velocity or force ever moves a body in this stub,
	/// unlike Unity's physics simulation.
	/// </summary>
	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;
		public float mass = 1;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// A collider type without its own override reports a zero-size box at its transform's
		/// position here, whereas Unity computes bounds from each collider's actual shape.
		/// </summary>
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Transform t = transform;
				Vector3 min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					Vector3 p = t.TransformPoint(new Vector3(center.x + corner.x * size.x, center.y + corner.y * size.y, center.z + corner.z * size.z));
					if (i == 0) {
						min = p;
						max = p;
					} else {
						min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
						max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
					}
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public struct SoftJointLimit {
		public float limit;
	}

	public class Joint : Component {
		Rigidbody body;
		Vector3 rel_position;
		Quaternion rel_rotation;
		Vector3 own_last, body_last;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;

		public Rigidbody connectedBody {
			get { return body; }
			set {
				body = value;
				if (value == null) return;
				Quaternion inv = Quaternion.Inverse(transform.rotation);
				rel_position = inv * (value.transform.position - transform.position);
				rel_rotation = inv * value.transform.rotation;
				own_last = transform.position;
				body_last = value.transform.position;
			}
		}

		// The two bodies keep the pose they had relative to each other when connected: the connected body
		// follows this joint's object, unless only the connected body was moved since the last step; then
		// this object follows it, when it is neither frozen nor kinematic.
		internal void Carry () {
			Rigidbody b = body;
			if (b == null || b.isKinematic || !b.gameObject.activeInHierarchy) return;
			Transform bt = b.transform;
			Rigidbody own = GetComponent<Rigidbody>();
			if (transform.position == own_last && bt.position != body_last && own != null && !own.isKinematic
				&& (own.constraints & RigidbodyConstraints.FreezePosition) == 0) {
				transform.rotation = bt.rotation * Quaternion.Inverse(rel_rotation);
				transform.position = bt.position - transform.rotation * rel_position;
			} else {
				RigidbodyConstraints c = b.constraints;
				Vector3 old = bt.position;
				Vector3 p = transform.position + transform.rotation * rel_position;
				bt.position = new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? old.x : p.x,
					(c & RigidbodyConstraints.FreezePositionY) != 0 ? old.y : p.y,
					(c & RigidbodyConstraints.FreezePositionZ) != 0 ? old.z : p.z);
				if ((c & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation) bt.rotation = transform.rotation * rel_rotation;
			}
			own_last = transform.position;
			body_last = bt.position;
		}
	}

	public class FixedJoint : Joint {
	}

	public class CharacterJoint : Joint {
		public Vector3 swingAxis = Vector3.up;
		public SoftJointLimit lowTwistLimit;
		public SoftJointLimit highTwistLimit;
		public SoftJointLimit swing1Limit;
	}

	public struct LayerMask {
		static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Scenery" };

		/// <summary>
		/// Only the names in this fixed table resolve, and any other name gives -1, whereas Unity
		/// reads layer names from the project's settings.
		/// </summary>
		public static int NameToLayer (string layerName) {
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}
	}

	public static class Physics {
		internal static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();

		/// <summary>
		/// The sphere is tested against each collider's axis-aligned bounds rather than its shape,
		/// so hits can include colliders Unity would miss, such as a rotated box whose bounds
		/// corner touches the sphere.
		/// </summary>
		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask) {
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				float dx = Math.Max(Math.Max(min.x - position.x, 0), position.x - max.x);
				float dy = Math.Max(Math.Max(min.y - position.y, 0), position.y - max.y);
				float dz = Math.Max(Math.Max(min.z - position.z, 0), position.z - max.z);
				if (dx * dx + dy * dy + dz * dz <= radius * radius) hits.Add(c);
			}
			return hits.ToArray();
		}

		static List<Collider> Colliders () {
			List<Collider> list = new List<Collider>();
			foreach (Component c in EngineHost.components) {
				Collider col = c as Collider;
				if (col != null && col.enabled && !col.destroyed && col.gameObject.activeInHierarchy) list.Add(col);
			}
			return list;
		}

		// One physics step: joints carry their connected bodies, then trigger Enter / Stay / Exit.
		internal static void Step () {
			foreach (Component c in EngineHost.components) {
				Joint j = c as Joint;
				if (j != null && !j.destroyed && j.gameObject.activeInHierarchy) j.Carry();
			}
			List<Collider> cols = Colliders();
			int n = cols.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++) {
				Bounds b = cols[i].bounds;
				min[i] = b.min;
				max[i] = b.max;
				bodies[i] = cols[i].attachedRigidbody;
			}
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			// Trigger pairs come from bounds overlap alone, with no Rigidbody needed on either
			// collider, whereas Unity sends trigger messages only when at least one of the two has
			// a Rigidbody.
			for (int i = 0; i < n; i++) {
				if (!cols[i].isTrigger) continue;
				for (int k = 0; k < n; k++) {
					if (k == i || (cols[k].isTrigger && k < i)) continue;
					if (bodies[i] != null && (object)bodies[i] == (object)bodies[k]) continue;
					if (min[i].x > max[k].x || min[k].x > max[i].x || min[i].y > max[k].y || min[k].y > max[i].y || min[i].z > max[k].z || min[k].z > max[i].z) continue;
					Collider a = cols[i], b = cols[k];
					if (a.id > b.id) { a = cols[k]; b = cols[i]; }
					now[((long)a.id << 32) | (uint)b.id] = new Collider[] { a, b };
				}
			}
			Dictionary<long, Collider[]> before = pairs;
			pairs = now;
			foreach (KeyValuePair<long, Collider[]> p in before)
				if (!now.ContainsKey(p.Key) && Alive(p.Value[0]) && Alive(p.Value[1])) Tell(p.Value, "OnTriggerExit");
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (!before.ContainsKey(p.Key)) Tell(p.Value, "OnTriggerEnter");
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (before.ContainsKey(p.Key)) Tell(p.Value, "OnTriggerStay");
		}

		static bool Alive (Collider c) {
			return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Tell (Collider[] pair, string message) {
			Send(pair[0].gameObject, message, pair[1]);
			Send(pair[1].gameObject, message, pair[0]);
		}

		static void Send (GameObject g, string message, Collider other) {
			if (g.destroyed) return;
			object[] args = new object[] { other };
			foreach (Component c in g.comps.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.destroyed) EngineHost.Send(b, message, args);
			}
		}
	}
}
