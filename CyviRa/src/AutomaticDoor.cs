/*
 * Swings a door's pivot about its local Y axis between a closed and an open angle, playing the
 * matching clip as each swing starts. Open works out which side of the door the interactor stands
 * on and mirrors both angles when it is behind. It also decides whether to open or close, then
 * starts openRoutine, which eases the pivot toward the target frame by frame and records the new
 * state only when the swing ends. The trigger callbacks set _interacting while a collider whose
 * parent is tagged "Player" is inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AutomaticDoor : MonoBehaviour {
    [SerializeField] private Transform _pivot;

    [SerializeField] private float _openAngle;
    [SerializeField] private float _openSpeed;
    [SerializeField] private AudioClip _openAudio;

    [SerializeField] private float _closeAngle;
    [SerializeField] private float _closeSpeed;
    [SerializeField] private AudioClip _closeAudio;

    private AudioSource _audioSource;
    private bool _opened;

    private float _initialAngle;
    private bool _interacting;

    void Awake () {
        _audioSource = GetComponent<AudioSource> ();
    }

    void Start () {
        _opened = false;
        _interacting = false;
        // Both swing targets are offsets from this authored rotation, so the closed and open
        // angles are relative to how the door was placed.
        _initialAngle = _pivot.localEulerAngles.y;
    }

    public void Open (GameObject interactor) {
        Open (interactor, false);
    }

    public void Open (GameObject interactor, bool open) {
        // Calculate facing
        Vector3 facing = _pivot.position - interactor.transform.position;

        // This is the sign of the world X component of the pivot's right axis; the facing sign
        // below uses the interactor-to-pivot direction. With right = (1,0,0), an interactor at
        // smaller X gives +1 for both, so it is in front; at larger X the dot is negative and
        // fromBehind is true.
        float doorDirection = Mathf.Sign (
            (_pivot.position + _pivot.right).x - _pivot.position.x
        );
        float facingDirection = Mathf.Sign (Vector3.Dot (
            _pivot.right,
            facing.normalized
        ));

        bool fromBehind = facingDirection != doorDirection;

        // Passing false means toggle, so Open(interactor) closes an open door and opens a closed
        // one, while true always opens.
        if (!open) {
            open = !_opened;
        }
        StartCoroutine (openRoutine (open, fromBehind));
    }

    private void OnTriggerEnter (Collider other) {
        if (other.transform.parent != null) {
            if (other.transform.parent.tag == "Player") {
                _interacting = true;
            }
        }
    }

    private void OnTriggerExit (Collider other) {
        if (other.transform.parent != null) {
            if (other.transform.parent.tag == "Player") {
                _interacting = false;
            }
        }
    }

    private IEnumerator openRoutine (bool open, bool direction) {
        // The swing always starts from the opposite end rather than the pivot's current rotation,
        // and fromBehind flips the sign of both offsets. With initial 90, open 100 and close 0,
        // opening from behind runs from 90 to -10.
        float currentAngle =
            !open
            ? _initialAngle + (_openAngle * (direction ? -1f : 1f))
            : _initialAngle + (_closeAngle * (direction ? -1f : 1f));

        float targetAngle =
            !open
            ? _initialAngle + (_closeAngle * (direction ? -1f : 1f))
            : _initialAngle + (_openAngle * (direction ? -1f : 1f));

        AudioClip clip = open ? _openAudio : _closeAudio;
        _audioSource.clip = clip;
        _audioSource.Play ();

        float time = 0;
        float maxSpeed =
            open
            ? _openSpeed
            : _closeSpeed;
        // The lerp factor grows with elapsed time, so the swing speeds up; with speed 5 and a 0.02
        // s frame it is 0.1 after one second. The loop stops within 2 degrees, and the pivot then
        // snaps to the exact target.
        while (angleDist (currentAngle, targetAngle) > 2f) {
            _pivot.localRotation = Quaternion.Euler (0, currentAngle, 0);
            currentAngle = Mathf.LerpAngle (
                currentAngle,
                targetAngle,
                time * maxSpeed * Time.deltaTime
            );

            time += Time.deltaTime;
            yield return null;
        }

        _pivot.localRotation = Quaternion.Euler (0, targetAngle, 0);
        _opened = open;
    }

    /// <summary>
    /// DeltaAngle wraps around 360, so 350 and 10 are 20 degrees apart, not 340.
    /// </summary>
    private float angleDist (float from, float to) {
        return Mathf.Abs (Mathf.DeltaAngle (from, to));
    }
}
