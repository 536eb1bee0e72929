using System;
using UnityEngine;

namespace dorveno.ui
{
	public class beginwavedlg : MonoBehaviour
	{
		public Action onFirstWaveStart;

		/// <summary>The start button's handler: hides the dialog and starts the wave.</summary>
		public void OnStartClick()
		{
			gameObject.SetActive(false);
			onFirstWaveStart?.Invoke();
		}
	}
}
