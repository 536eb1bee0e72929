using System;
using UnityEngine;

namespace dorveno.ui
{
	public class endwavedlg : MonoBehaviour
	{
		public Action onWaveStart;

		/// <summary>The start button's handler: hides the dialog and starts the wave.</summary>
		public void OnStartClick()
		{
			gameObject.SetActive(false);
			onWaveStart?.Invoke();
		}
	}
}
