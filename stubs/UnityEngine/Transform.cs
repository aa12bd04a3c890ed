// Stand-in for UnityEngine's Transform (plain, written from this project's callers): a parent/child hierarchy with local and world pose.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parent_t;
		internal List<Transform> children = new List<Transform>();
		Vector3 local_position = Vector3.zero;
		Quaternion local_rotation = Quaternion.identity;
		Vector3 local_scale = Vector3.one;

		public Vector3 localPosition {
			get { return local_position; }
			set { local_position = value; }
		}

		public Quaternion localRotation {
			get { return local_rotation; }
			set { local_rotation = value; }
		}

		public Vector3 localScale {
			get { return local_scale; }
			set { local_scale = value; }
		}

		public Vector3 localEulerAngles {
			get { return local_rotation.eulerAngles; }
			set { local_rotation = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return parent_t == null ? local_position : parent_t.TransformPoint(local_position); }
			set { local_position = parent_t == null ? value : parent_t.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent_t == null ? local_rotation : parent_t.rotation * local_rotation; }
			set { local_rotation = parent_t == null ? value : Quaternion.Inverse(parent_t.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale {
			get {
				Vector3 s = local_scale;
				for (Transform p = parent_t; p != null; p = p.parent_t) s = Mul(s, p.local_scale);
				return s;
			}
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform parent {
			get { return parent_t; }
			set { SetParent(value, true); }
		}

		public void SetParent (Transform p, bool worldPositionStays) {
			if ((object)p == (object)parent_t) return;
			for (Transform a = p; a != null; a = a.parent_t)
				if (a == this) return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (parent_t != null) parent_t.children.Remove(this);
			parent_t = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				local_scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (was != gameObject.activeInHierarchy) EngineHost.ActiveChanged(gameObject, !was);
		}

		public Transform root {
			get {
				Transform r = this;
				while (r.parent_t != null) r = r.parent_t;
				return r;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public int GetChildCount () {
			return children.Count;
		}

		public Transform GetChild (int index) {
			return children[index];
		}

		public Transform Find (string name) {
			Transform at = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in at.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				at = next;
			}
			return at;
		}

		public IEnumerator GetEnumerator () {
			return children.ToArray().GetEnumerator();
		}

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 v = local_position + local_rotation * Mul(local_scale, p);
			return parent_t == null ? v : parent_t.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 v = parent_t == null ? p : parent_t.InverseTransformPoint(p);
			v = Quaternion.Inverse(local_rotation) * (v - local_position);
			return new Vector3(Div(v.x, local_scale.x), Div(v.y, local_scale.y), Div(v.z, local_scale.z));
		}

		public Vector3 TransformDirection (Vector3 d) {
			return rotation * d;
		}

		public void Translate (Vector3 translation) {
			position = position + TransformDirection(translation);
		}

		public void Rotate (Vector3 axis, float angle) {
			local_rotation = local_rotation * Quaternion.AngleAxis(angle, axis);
		}

		public void RotateAroundLocal (Vector3 axis, float angle) {
			local_rotation = local_rotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.x == 0 && d.y == 0 && d.z == 0) return;
			rotation = Quaternion.LookRotation(d);
		}

		static Vector3 Mul (Vector3 a, Vector3 b) {
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		static float Div (float a, float b) {
			return b == 0 ? 0 : a / b;
		}
	}
}
