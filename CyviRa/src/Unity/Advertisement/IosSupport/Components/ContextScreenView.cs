/*
 * Inspector-addable component that asks iOS for tracking authorization through
 * ATTrackingStatusBinding, then tells subscribers the request was sent.
 */
using System;
using UnityEngine;

namespace Unity.Advertisement.IosSupport.Components
{
    [AddComponentMenu("iOS/Context Screen View")]
    public sealed class ContextScreenView : MonoBehaviour
    {
        public event Action sentTrackingAuthorizationRequest;

		public void RequestAuthorizationTracking()
        {
			ATTrackingStatusBinding.RequestAuthorizationTracking();
			sentTrackingAuthorizationRequest?.Invoke();
		}
	}
}
