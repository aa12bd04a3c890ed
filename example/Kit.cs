// Small helpers the scene and prefab builders share.
using UnityEngine;

public static class Kit {
	/// <summary>
	/// Sets the parent before the local position, so localPos is read in the parent's space. With a
	/// null parent the object stays at the scene root, and localPos is its world position.
	/// </summary>
	public static GameObject Obj (string name, Transform parent, Vector3 localPos) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPos;
		return go;
	}

	public static BoxCollider Box (GameObject go, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static T Add<T> (GameObject go) where T : Component {
		return go.AddComponent<T>();
	}
}
