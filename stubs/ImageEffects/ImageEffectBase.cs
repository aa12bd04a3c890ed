// Stand-in for the standard image effects' ImageEffectBase (plain: gives its subclass one material).
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
	Material m_Material;

	protected Material material {
		get {
			if (m_Material == null) m_Material = new Material("ImageEffect");
			return m_Material;
		}
	}
}
