// Stand-in for the UnityEngine.UI namespace (nothing here uses its types; one internal type keeps the namespace in the assembly so `using UnityEngine.UI;` compiles).
namespace UnityEngine.UI {
	internal static class Namespace {
	}
}
