/*
 * Passes the game manager's light flicker signal on to two inspector events. When
 * GraphicSettings.CheckVisuals returns false, Start runs the false branch once and never
 * subscribes, so the lights get no later signals.
 */
using UnityEngine;
using UnityEngine.Events;

//Controls all the level related lights that blink
public class LevelLightsEvent : MonoBehaviour
{
    [Header("Settings"), Space]
    [SerializeField] private UnityEvent _onLightsStartFlickering = default;
    [SerializeField] private UnityEvent _onLightsStopFlickering = default;

    private void Start()
    {
        if(!GraphicSettings.CheckVisuals())
        {
            OnFlicker(false);
            return;
        }

        GameManager.Instance.OnLightsFlicker += OnFlicker;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the manager from calling back into a destroyed object. The null
        // check skips this when no manager is left.
        if (GameManager.Instance != null)
            GameManager.Instance.OnLightsFlicker -= OnFlicker;
    }

    private void OnFlicker(bool flicker)
    {
        if(!flicker)
        {
            CancelInvoke(nameof(OnFlicker));
            _onLightsStartFlickering?.Invoke();

            return;
        }

        _onLightsStopFlickering?.Invoke();
    }
}
