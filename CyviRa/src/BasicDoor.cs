using UnityEngine;

public class BasicDoor : MonoBehaviour
{
    // Child that I want to move
    public GameObject doorChild;
    public GameObject audioChild;
    public AudioClip openSound;
    public AudioClip closeSound;
    //Used to decide whether to close the door or not
    bool doorOpen;

    //when the player presses e, it will open the door 
    public void doorOpenF()
    {
        // Only opens; calling again while open does nothing, so the sound is not replayed.
        if (doorOpen == false)
        {
            audioChild.GetComponent<AudioSource>().clip = openSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = true;
            //Open
            Vector3 newPosition = transform.position + new Vector3(0f, -3f, 0f);
            doorChild.transform.position = newPosition;

        }

    }

    public void doorClose()
    {
        // Puts the child back at this object's position; does nothing when already closed.
        if (doorOpen == true)
        {
            audioChild.GetComponent<AudioSource>().clip = closeSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = false;

            Vector3 newPosition = transform.position + new Vector3(0f, 0f, 0f);
            doorChild.transform.position = newPosition;
        }
    }

    void OnTriggerEnter(Collider collider)
    {

    }

    void OnTriggerExit(Collider collider)
    {

    }
}
