// Stand-in for the First Person All-in-One controller asset: while enabled it walks the player with held W/A/S/D.
using System;
using UnityEngine;

public class FirstPersonAIO : MonoBehaviour
{
    [Serializable]
    public class MouseLook
    {
        public float mouseSensitivity = 10f;
        [NonSerialized] internal FirstPersonAIO owner;

        public void SetRotation(Quaternion rotation, float speed)
        {
            if (owner == null) return;
            var euler = rotation.eulerAngles;
            float t = speed * Time.deltaTime;
            owner.transform.rotation = Quaternion.Slerp(owner.transform.rotation, Quaternion.Euler(0f, euler.y, 0f), t);
            if (owner.fpCamera != null)
                owner.fpCamera.localRotation = Quaternion.Slerp(owner.fpCamera.localRotation, Quaternion.Euler(euler.x, 0f, 0f), t);
        }
    }

    [Serializable]
    public class BobEffectorSettings
    {
        public float EventThreshold = 1f;
    }

    [Serializable]
    public class WalkParameters
    {
        public float StepInterval = 0.5f;
        public BobEffectorSettings BobEffector = new BobEffectorSettings();
    }

    [Serializable]
    public class AimAssist
    {
        public Transform Target;

        public void RemoveTarget(Transform target)
        {
            if (Target == target) Target = null;
        }
    }

    [Serializable]
    public class FpSettings
    {
        public float standingEyeHeight = 0.8f;
    }

    [Serializable]
    public class AnimatorParameters
    {
        public Animator animator;
    }

    public float walkSpeed = 4f;
    public Transform fpCamera;
    public MouseLook mouseLook = new MouseLook();
    public WalkParameters walkParameters = new WalkParameters();
    public AimAssist aimAssist = new AimAssist();
    public FpSettings fpSettings = new FpSettings();
    public AnimatorParameters animatorController = new AnimatorParameters();

    bool controllerOn = true, waitForRelease;
    CharacterController _characterController;

    public float sensitivity { get { return mouseLook.mouseSensitivity; } set { mouseLook.mouseSensitivity = value; } }

    public CharacterController characterController
    {
        get { return _characterController != null ? _characterController : _characterController = GetComponent<CharacterController>(); }
    }

    void Awake()
    {
        mouseLook.owner = this;
        if (fpCamera == null) fpCamera = GetComponentInChildren<Camera>()?.transform;
        if (animatorController.animator == null) animatorController.animator = GetComponentInChildren<Animator>();
    }

    public void toggleFpController(bool enable, bool includeCharacterController)
    {
        controllerOn = enable;
        if (includeCharacterController && characterController != null) characterController.enabled = enable;
        if (!enable) Animate(0f, 0f);
    }

    public void Interrupt(bool untilKeysReleased)
    {
        waitForRelease = untilKeysReleased;
        Animate(0f, 0f);
    }

    void Update()
    {
        if (waitForRelease)
        {
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D)) return;
            waitForRelease = false;
        }
        if (!controllerOn) return;
        float vertical = Axis(KeyCode.W, KeyCode.S), horizontal = Axis(KeyCode.D, KeyCode.A);
        var input = new Vector2(horizontal, vertical);
        if (input.sqrMagnitude > 1f) input = input.normalized;
        var forward = transform.forward;
        forward.y = 0f;
        var right = transform.right;
        right.y = 0f;
        var move = (forward.normalized * input.y + right.normalized * input.x) * walkSpeed * Time.deltaTime;
        var cc = characterController;
        if (cc == null) transform.position += move;
        else if (cc.enabled) cc.Move(move);
        Animate(input.y, input.x);
    }

    static float Axis(KeyCode positive, KeyCode negative)
    {
        return (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);
    }

    void Animate(float vertical, float horizontal)
    {
        var animator = animatorController.animator;
        if (animator == null) return;
        animator.SetFloat("Vertical", vertical);
        animator.SetFloat("Horizontal", horizontal);
    }
}
