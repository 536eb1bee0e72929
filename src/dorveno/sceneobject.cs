using UnityEngine;

namespace dorveno
{
	/// <summary>
	/// Base of the scene objects that interactors act on.
	/// </summary>
	public class sceneobject : MonoBehaviour {
	}
}
