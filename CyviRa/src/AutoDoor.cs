using UnityEngine;

/// <summary>
/// Opens doorChild when the object named "LocalPlayer" enters this trigger, and closes it in Update
/// once the player has left.
/// </summary>
public class AutoDoor : MonoBehaviour
{
    // Child that I want to move
    public GameObject doorChild;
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
            // Positions are set from this object's position rather than added to the child's, so
            // repeated toggles never drift; opening here puts the child 3 units below.
            doorChild.transform.position = newPosition;

        }
        else
        {
            audioChild.GetComponent<AudioSource>().clip = closeSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = false;
            Vector3 newPosition = transform.position + new Vector3(0f, 0f, 0f);
            doorChild.transform.position = newPosition;
        }

    }

    // When the player enters the triger zone, door opens
    void OnTriggerEnter(Collider collider)
    {
        // Matches by exact GameObject name, so renaming the player object stops the door reacting.
        if (collider.gameObject.name == "LocalPlayer")
        {
            inTrigger = true;
            if (doorOpen == false)
            {
                audioChild.GetComponent<AudioSource>().clip = openSound;
                audioChild.GetComponent<AudioSource>().Play();
                doorOpen = true;
                //Open
                Vector3 newPosition = transform.position + new Vector3(0f, 3f, 0f);
                // Opens 3 units above this object, e.g. parent at y 10 puts the child at y 13.
                doorChild.transform.position = newPosition;

            }
        }
    }

    // When the player is not in the door's animation zone, it closes
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.name == "LocalPlayer")
        {
            // Only clears the flag; the door closes in Update on the next frame.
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
        }


    }


}
