// Stand-in for Unity's iOS 14 Advertising Support package: the user is asked once and never consents.
using UnityEngine;

namespace Unity.Advertisement.IosSupport
{
    public static class ATTrackingStatusBinding
    {
        public enum AuthorizationTrackingStatus { NOT_DETERMINED = 0, RESTRICTED, DENIED, AUTHORIZED }

        public static AuthorizationTrackingStatus StatusForTests { get; set; } = AuthorizationTrackingStatus.NOT_DETERMINED;

        public static AuthorizationTrackingStatus GetAuthorizationTrackingStatus() { return StatusForTests; }

        public static void RequestAuthorizationTracking()
        {
            Engine.Say("tracking consent requested");
            if (StatusForTests == AuthorizationTrackingStatus.NOT_DETERMINED) StatusForTests = AuthorizationTrackingStatus.DENIED;
        }
    }
}
