using UnityEngine;
using CrazyMinnow.SALSA.TextSync;

/// <summary>
/// Sends dialogue to SalsaTextSync once each time sendMessage is switched on in the inspector.
/// </summary>
public class SalsaTextSync_ExampleTextSyncTester : MonoBehaviour {

    /// <summary>Example reference to the SalsaTextSync instance.</summary>
    public SalsaTextSync salsaTextSync;
    /// <summary>Text to animate along to.</summary>
    public string dialogue =
            "Hey guys. It's me again.  I'm so bored. I need funny stories. \r\n" +
            "Submit your videos to Amazon via the Amazon Lumberyard services " +
            "tab or email me your stories or whatever you find interesting at work " +
            "and I'll try to turn it into an animation. Oh, what ? It's over ? " +
            "That's a wrap everybody! Thanks! See you on the next Areend.";
    /// <summary>True to fire message callback for demo purposes.</summary>
    public bool sendMessage = false;
    /// <summary>True to fire event notifier callback for demo purposes.</summary>
    public bool sendEvent = false;


    void Start()
    {
    }

    /// <summary>
    /// salsaTextSync must be assigned before sendMessage is set.
    /// </summary>
    void Update()
    {
        // demo message call
        if (sendMessage)
        {
            // Cleared before sending so the call runs once per switch, not every frame.
            sendMessage = false; // demo button emulator

            // Send our message to the SalsaTextSync component
            salsaTextSync.SendToSalsaTextSync(
                "sequenced-salsa-lip-sync", // required to sync
                dialogue, // required to sync
                false, // optional (loopEnabled)
                128, // optional (loopLimitCount)
                null, // optional (callbackRef)
                "FaceRoot/Trigger1", // optional (gesture start trigger alt)
                "DefaultSymbolMap", // optional (name of symbol map to get)
                "DefaultCadence" // optional (name of cadence to get)
            );
        }
    }
}
