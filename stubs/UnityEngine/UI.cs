// Stands in for the UnityEngine.UI namespace, which a script imports and doesn't use.
namespace UnityEngine.UI
{
	static class Graphic { }
}
