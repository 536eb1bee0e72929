using UnityEngine;

namespace dorveno.UI.MiniMap
{
	public class View : MonoBehaviour {
	}
}
