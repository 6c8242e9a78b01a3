/*
 * Sets Unity's target frame rate from a serialized value at start and on inspector edits.
 */
using UnityEngine;

public class SetFPS : MonoBehaviour
{
    [SerializeField]
    private int _fps;

    private void Start()
    {
        Application.targetFrameRate = _fps;
    }

    private void OnValidate()
    {
        Application.targetFrameRate = _fps;
    }
}
