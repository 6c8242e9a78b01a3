/*
 * Moves a pair of door panels between closed and open each time doorOpenClose is called, and plays
 * the matching clip on audioChild's AudioSource. Both panels are placed relative to this object's
 * own position. The trigger and Update handlers are empty, so nothing in this class moves the door
 * otherwise.
 */
using UnityEngine;

public class DoubleDoor : MonoBehaviour
{
    public GameObject doorChild;
    public GameObject doorChild2;
    public GameObject audioChild;
    public AudioClip openSound;
    public AudioClip closeSound;
    //Used to decide whether to close the door or not
    bool inTrigger;
    bool doorOpen;

    //when the player presses e, it will open or close the door 
    public void doorOpenClose()
    {
        if (doorOpen == false)
        {
            audioChild.GetComponent<AudioSource>().clip = openSound;
            audioChild.GetComponent<AudioSource>().Play();
            doorOpen = true;
            //Open
            Vector3 newPosition = transform.position + new Vector3(0f, -3f, 0f);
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

    void OnTriggerEnter(Collider collider)
    {

    }

    void OnTriggerExit(Collider collider)
    {

    }

    void Update()
    {


    }
}
