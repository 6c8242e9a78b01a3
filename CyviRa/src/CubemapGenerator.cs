/*
 * Renders the attached camera's surroundings into the assigned cubemap when Capture is chosen from
 * the context menu; the camera is fetched only in Start.
 */
using UnityEngine;

public class CubemapGenerator : MonoBehaviour
{
    [SerializeField]
    private Cubemap _targetCubemap;
    private ReflectionProbe _probe;
    private Camera _camera;

    void Awake()
    {
        _probe = GetComponent<ReflectionProbe>();
    }

    void Start()
    {
        _camera = GetComponent<Camera>();
    }

    [ContextMenu("Capture")]
    public void Capture()
    {
        _camera.RenderToCubemap(_targetCubemap);
    }
}
