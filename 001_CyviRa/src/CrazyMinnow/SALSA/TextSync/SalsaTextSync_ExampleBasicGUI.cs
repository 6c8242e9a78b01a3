using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CrazyMinnow.SALSA.TextSync
{
	public class SalsaTextSync_ExampleBasicGUI : MonoBehaviour
	{
		private void OnGUI()
		{
		}

		/// <summary>
		/// Range only clamps the inspector slider to 0–100; values assigned from script are not
		/// clamped.
		/// </summary>
		[Range(0f, 100f)]
		public float fillPercentage;

		private string text;
	}
}
