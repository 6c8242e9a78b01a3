/*
 * Plays the sprite array as a looping animation at _speed frames per second, counted from the
 * moment the component is enabled.
 */
using UnityEngine;

public class SpritesSequence : MonoBehaviour {
    [SerializeField] private float _speed;
    [SerializeField] private Sprite[] _sprites;

    private float _startTime;
    private SpriteRenderer _renderer;

    void Awake () {
        _renderer = GetComponent<SpriteRenderer> ();
    }

    void OnEnable () {
        _startTime = Time.time;
    }

    void Update () {
        // With speed 10 and 4 sprites, 0.35 s gives frame 3 and 0.45 s wraps to frame 0.
        _renderer.sprite = _sprites[(int)((Time.time - _startTime) *
            _speed) % _sprites.Length];
    }
}
