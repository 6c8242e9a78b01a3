using UnityEngine;
using CrazyMinnow.SALSA;

/// <summary>
/// Handlers are added in OnEnable and removed in OnDisable, so re-enabling never doubles a
/// subscription; salsa must be assigned before enabling, or OnEnable throws.
/// </summary>
public class SALSA_Template_SalsaEventSubscriber : MonoBehaviour {

    /// <summary>Example reference to the Salsa instance.</summary>
    public Salsa salsa;


    /// <summary>Optionally subscribe here or wherever you need to subscribe.</summary>
    void OnEnable()
    {
        // Subscribe to event notifier with callback.
        salsa.startedSalsaingEvent += OnStartedSalsaing;
        salsa.stoppedSalsaingEvent += OnStoppedSalsaing;
    }

    /// <summary>Optionally unsubscribe here or wherever you need to unsubscribe.</summary>
    void OnDisable()
    {
        // Unsubscribe to event notifier with callback.
        salsa.startedSalsaingEvent -= OnStartedSalsaing;
        salsa.stoppedSalsaingEvent -= OnStoppedSalsaing;
    }

    /// <summary>Stopped salsaing callback handler.</summary>
    private void OnStoppedSalsaing(object sender, Salsa.SalsaNotificationArgs e)
    {
        
    }

    /// <summary>Started salsaing callback handler.</summary>
    private void OnStartedSalsaing(object sender, Salsa.SalsaNotificationArgs e)
    {
        
    }
}
