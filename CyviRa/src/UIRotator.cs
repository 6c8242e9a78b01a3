using UnityEngine;

public class UIRotator : MonoBehaviour
{
    [SerializeField]
    private Vector3 _direction;

    // Update is called once per frame
    void Update()
    {
        // Direction is degrees per second on each axis, applied in local space.
        transform.rotation *= Quaternion.Euler(_direction * Time.deltaTime);
    }
}
