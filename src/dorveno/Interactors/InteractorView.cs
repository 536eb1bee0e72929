using UnityEngine;

namespace dorveno.Interactors
{
	public class InteractorView : MonoBehaviour
	{
		public int InstanceId;
	}
}
