using UnityEngine;

/// <summary>
/// Two-panel version of AutoDoor; both panels are placed relative to this object, and doorChild2
/// rests 6 units above it when closed.
/// </summary>
public class DoubleAutoDoor : MonoBehaviour
{
    public GameObject doorChild;
    // 2 doors to represent two different ones that split for cutscene/animation
    public GameObject doorChild2;
    public GameObject audioChild;
    public AudioClip openSound;
    public AudioClip closeSound;
    //Used to decide whether to close the door or not
    bool inTrigger;
    bool doorOpen;

    // Changes the state of the door. Opens it if closed, and closes it if opened
    public void doorOpenClose()
    {
        if (doorOpen == false)
        {
            audioChild.GetComponent<AudioSource>().clip = openSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = true;
            // Held open, though nobody is in the trigger, until toggled again or passed through
            inTrigger = true;
            //Open
            Vector3 newPosition = transform.position + new Vector3(0f, -3f, 0f);
            // Toggle opening puts doorChild 3 below and doorChild2 3 above, so with the parent at
            // y 10 they sit at 7 and 13.
            doorChild.transform.position = newPosition;
            Vector3 newPosition2 = transform.position + new Vector3(0f, 3f, 0f);
            doorChild2.transform.position = newPosition2;

        }
        else
        {
            audioChild.GetComponent<AudioSource>().clip = closeSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = false;
            Vector3 newPosition = transform.position + new Vector3(0f, 0f, 0f);
            doorChild.transform.position = newPosition;
            Vector3 newPosition2 = transform.position + new Vector3(0f, 6f, 0f);
            doorChild2.transform.position = newPosition2;
        }
    }


    // When the player enters the triger zone, door opens
    void OnTriggerEnter(Collider collider)
    {
        // Needs the player GameObject named exactly "LocalPlayer".
        if (collider.gameObject.name == "LocalPlayer")
        {
            inTrigger = true;
            if (doorOpen == false)
            {
                audioChild.GetComponent<AudioSource>().clip = openSound;
                audioChild.GetComponent<AudioSource>().Play();
                doorOpen = true;
                //Open
                Vector3 newPosition = transform.position + new Vector3(0f, -3f, 0f);
                // Opens as the toggle does: parent at y 10 gives doorChild 7 and doorChild2 13,
                // while closed is 10 and 16.
                doorChild.transform.position = newPosition;
                Vector3 newPosition2 = transform.position + new Vector3(0f, 3f, 0f);
                doorChild2.transform.position = newPosition2;
            }
        }
    }

    // When the player is not in the door's animation zone, it closes
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.name == "LocalPlayer")
        {
            inTrigger = false;
        }
    }

    // Constantly updates the door to close or open it based on the player's proximity
    void Update()
    {
        // Closes on the first frame after the player has left; an open through doorOpenClose
        // holds until toggled again or the player has passed through.
        if (inTrigger == false && doorOpen == true)
        {

            audioChild.GetComponent<AudioSource>().clip = closeSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = false;
            Vector3 newPosition = transform.position + new Vector3(0f, 0f, 0f);
            doorChild.transform.position = newPosition;
            Vector3 newPosition2 = transform.position + new Vector3(0f, 6f, 0f);
            doorChild2.transform.position = newPosition2;
        }
    }
}
