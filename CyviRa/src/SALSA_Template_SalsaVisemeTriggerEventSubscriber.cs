using UnityEngine;
using CrazyMinnow.SALSA;

/// <summary>
/// salsaInstance must be set in the inspector before enabling; the OnEnable and OnDisable pair
/// keeps one subscription per enabled period.
/// </summary>
public class SALSA_Template_SalsaVisemeTriggerEventSubscriber : MonoBehaviour {

    /// <summary>Example reference to the Salsa instance.</summary>
    [SerializeField] private Salsa salsaInstance;

    /// <summary>
    /// Optionally subscribe here or wherever you need to subscribe.
    /// </summary>
    void OnEnable()
    {
        // Subscribe to event notifier with callback.
        salsaInstance.visemeTriggeredEvent += SalsaOnVisemeTriggered;
    }

    /// <summary>
    /// Optionally unsubscribe here or wherever you need to unsubscribe.
    /// </summary>
    void OnDisable()
    {
        // Unsubscribe to event notifier with callback.
        salsaInstance.visemeTriggeredEvent -= SalsaOnVisemeTriggered;
    }

    /// <summary>Viseme triggered callback handler.</summary>
    private void SalsaOnVisemeTriggered(object sender, Salsa.SalsaNotificationArgs e)
    {
        
    }
}
