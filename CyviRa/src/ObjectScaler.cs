/*
 * Sets scale relative to the scale captured on the first call, not cumulatively: initial (1,1,1),
 * direction (0,1,0), speed 0.5 and amount 2 give (1,2,1).
 */
using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    [SerializeField] Vector3 _direction;
    [SerializeField] float _speed;

    Vector3 _initialScale;

    bool _init = false;

    private void Init()
    {
        _initialScale = transform.localScale;
        _init = true;
    }

    public void Scale(float amount)
    {
        if (_init == false)
            Init();

        Vector3 amp = _direction * amount * _speed;

        transform.localScale = _initialScale + Vector3.Scale(amp, _initialScale);
    }

    public void Scale(int amount)
    {
        Scale((float)amount);
    }
}
