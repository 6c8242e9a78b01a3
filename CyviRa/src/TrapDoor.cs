using UnityEngine;

public class TrapDoor : MonoBehaviour
{
    // Child that I want to move
    public GameObject doorChild;
    public GameObject audioChild;
    public AudioClip openSound;
    public AudioClip closeSound;
    //Used to decide whether to close the door or not
    bool doorOpen;

    //when the player presses e, it will open or close the door 
    public void doorOpenClose()
    {
        // Each call flips the state and plays the matching clip; the child alternates between 3
        // units below this object and level with it.
        if (doorOpen == false)
        {
            audioChild.GetComponent<AudioSource>().clip = openSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = true;
            //Open
            Vector3 newPosition = transform.position + new Vector3(0f, -3f, 0f);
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

    void OnTriggerEnter(Collider collider)
    {

    }

    
   
}
