/*
 * Each late frame, eases the object toward the position and rotation it had at Start, covering
 * speed × deltaTime of the remaining gap, so any displacement settles back gradually.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    [SerializeField, Tooltip("Position speed of smooth follow")] float _positionSpeed = 3f;
    [SerializeField, Tooltip("Rotation speed of smooth follow")] float _rotationSpeed = 3f;

    Vector3 _position;
    Quaternion _rotation;

    void Start()
    {
        _position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        _rotation = transform.rotation;
    }

    void LateUpdate()
    {
        transform.position = Vector3.Lerp(transform.position, _position, _positionSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, _rotation, _rotationSpeed * Time.deltaTime);
    }
}
