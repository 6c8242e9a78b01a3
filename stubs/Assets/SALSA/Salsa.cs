// Stand-in for the SALSA lip-sync asset's Salsa, Eyes and Emoter components.
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class Salsa : MonoBehaviour
    {
        public class SalsaNotificationArgs : EventArgs { }

        public AudioSource audioSrc;

        public event EventHandler<SalsaNotificationArgs> startedSalsaingEvent;
        public event EventHandler<SalsaNotificationArgs> stoppedSalsaingEvent;
        public event EventHandler<SalsaNotificationArgs> visemeTriggeredEvent;

        bool salsaing;

        void Update()
        {
            bool playing = audioSrc != null && audioSrc.isPlaying;
            if (playing && !salsaing)
            {
                salsaing = true;
                startedSalsaingEvent?.Invoke(this, new SalsaNotificationArgs());
            }
            else if (!playing && salsaing)
            {
                salsaing = false;
                stoppedSalsaingEvent?.Invoke(this, new SalsaNotificationArgs());
            }
            // Fires on every frame while the source plays in this stub; SALSA fires it only when
            // its audio analysis triggers a new viseme.
            if (salsaing) visemeTriggeredEvent?.Invoke(this, new SalsaNotificationArgs());
        }
    }

    public class Eyes : MonoBehaviour
    {
        public Transform LookTarget;

        public void SetLookAtTarget(Transform target) { LookTarget = target; }

        public float GetLookAtPercent(Vector3 point)
        {
            var toPoint = point - transform.position;
            if (toPoint.sqrMagnitude < 1e-8f) return 1f;
            return Mathf.Clamp01(1f - Vector3.Angle(transform.forward, toPoint) / 90f);
        }
    }

    public class Emoter : MonoBehaviour
    {
        public string CurrentEmote { get; private set; } = "";
        public float CurrentAmount { get; private set; }

        public bool SetTarget(string emoteName, float frac, float duration)
        {
            CurrentEmote = emoteName ?? "";
            CurrentAmount = frac;
            return CurrentEmote.Length > 0;
        }
    }
}
