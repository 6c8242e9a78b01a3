/*
 * Shakes a container transform. Shake adds intensity and sets the per-frame decay. Each Update
 * jitters the container's position and rotation in proportion to the remaining intensity, then
 * restores the pose saved in Awake once the intensity reaches zero.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    [SerializeField]
    private Transform _container;
    Vector3 originPosition;
    Quaternion originRotation;
    public float shakeDecay;
    public float shakeIntensity;

    private void Awake()
    {
        originPosition = _container.localPosition;
        originRotation = _container.localRotation;
    }

    private void Update()
    {
        if (shakeIntensity > 0)
        {
            _container.localPosition += Random.insideUnitSphere * shakeIntensity;
            _container.rotation = new Quaternion(
                _container.rotation.x + Random.Range(-shakeIntensity, shakeIntensity) * .05f,
                _container.rotation.y + Random.Range(-shakeIntensity, shakeIntensity) * .05f,
                _container.rotation.z + Random.Range(-shakeIntensity, shakeIntensity) * .05f,
                _container.rotation.w + Random.Range(-shakeIntensity, shakeIntensity) * .05f);
            // Decay applies per frame, not per second: intensity 1 with decay 0.1 shakes for 10
            // frames.
            shakeIntensity -= shakeDecay;
            if (shakeIntensity <= 0)
            {
                _container.localPosition = originPosition;
                _container.localRotation = originRotation;
            }
        }
    }

    /// <summary>
    /// Intensity adds up across overlapping calls, and the newest decay replaces the old one. A
    /// negative value that brings the total to zero or below resets the pose at once.
    /// </summary>
    public void Shake(float intensity, float decay)
    {
        shakeIntensity += intensity;
        if (shakeIntensity <= 0)
        {
            _container.localPosition = originPosition;
            _container.localRotation = originRotation;
        }
        shakeDecay = decay;
    }
}
