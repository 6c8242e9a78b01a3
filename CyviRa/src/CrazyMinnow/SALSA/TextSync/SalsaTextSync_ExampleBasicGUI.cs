/*
 * While a SalsaTextSync player in the scene is playing, its text is drawn in a box along the
 * screen bottom.
 */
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
			var textSync = FindObjectOfType<SalsaTextSync>();
			text = textSync != null && textSync.player.IsPlaying ? textSync.player.Text : "";
			if (text.Length > 0)
			{
				// For example, 25 percent of an 800-pixel-high screen gives a 200-pixel box.
				float height = Screen.height * fillPercentage / 100f;
				GUI.Box(new Rect(0f, Screen.height - height, Screen.width, height), text);
			}
		}

		[Range(0f, 100f)]
		public float fillPercentage;

		private string text;
	}
}
