/*
 * Gets past the iOS tracking-permission step and then loads _nextScene. A status that is already
 * decided goes straight on. With _noPopup set, it requests authorization without the context
 * screen. Otherwise it spawns the context screen, and that screen's request event triggers the
 * load.
 */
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
			if (ATTrackingStatusBinding.GetAuthorizationTrackingStatus() != ATTrackingStatusBinding.AuthorizationTrackingStatus.NOT_DETERMINED)
				Continue();
			else if (_noPopup)
				AutoMode();
			else
				Instantiate(contextScreenPrefab).sentTrackingAuthorizationRequest += Continue;
		}
		private void AutoMode()   {
			ATTrackingStatusBinding.RequestAuthorizationTracking();
			Continue();
		}

        /// <summary>
        /// Every branch in Start ends here, the last one through the view's event.
        /// </summary>
        private void Continue() {
			SceneManager.LoadScene(_nextScene);
		}
    }
}
