using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Unity.Advertisement.IosSupport.Samples
{
    public class ContextScreenManager : MonoBehaviour
    {
        [SerializeField] Components.ContextScreenView contextScreenPrefab;
		[SerializeField]
		private string _nextScene;
		[SerializeField]
		private bool _noPopup;

		/// <summary>
		/// Start runs once, after Awake and before this object's first Update.
		/// </summary>
		private void Start() {
		}
		private void AutoMode()   {
		}

        private void Continue() {
		}
    }
}
