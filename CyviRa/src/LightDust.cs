/*
 * Ties a dust material's noise scale and drift speeds to a light's intensity every frame, in edit
 * mode as well. Disabling writes fixed values back into the material asset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightDust : MonoBehaviour {
    public Material _dustMaterial;
    public Light _light;

    void OnDisable () {
        if (_dustMaterial != null) {
            _dustMaterial.SetFloat ("_NoiseScale", 0.458f);
            _dustMaterial.SetFloat ("_VelocityY", 0);
            _dustMaterial.SetFloat ("_VelocityZ", 0);
        }
    }

    void Update () {
        // With no light, the full values are used. Lerp clamps its t to 0..1, so any intensity of
        // 1 or more gives the same result. At 0.5 the noise scale is 0.35.
        float mult = _light == null ? 1 : _light.intensity;

        if (_dustMaterial != null) {
            _dustMaterial.SetFloat (
                "_NoiseScale",
                Mathf.Lerp (0.2f, 0.5f, mult)
            );
            _dustMaterial.SetFloat (
                "_VelocityY",
                Mathf.Lerp (0, -0.007f, mult)
            );
            _dustMaterial.SetFloat (
                "_VelocityZ",
                Mathf.Lerp (0.08f, 0.1f, mult)
            );
        }
    }
}
