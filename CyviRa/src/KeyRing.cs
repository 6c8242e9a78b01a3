/*
 * Picks up every active Key within keyPickUpDistance each frame and stores it. HasKey compares by
 * Name, so separate keys sharing a Name count as the same key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Keyring : MonoBehaviour
{
    public AudioClip getKeySound;
    public float keyPickUpDistance = 10f;
    private List<Key> _keys = new List<Key>();

    public void AddKey(Key key)
    {
        _keys.Add(key);
    }

    public bool HasKey(Key key)
    {
        foreach(var k in _keys)
        {
            if (key.Name == k.Name)
            {
                return true;
            }
        }
        return false;
    }
    void Update()
    {
        // Every key left in the world within reach is picked up: held, heard, and taken away.
        foreach(var key in FindObjectsOfType<Key>())
        {
            if (Vector3.Distance(key.transform.position, transform.position) > keyPickUpDistance) { continue; }
            AddKey(key);
            SFXManager.Instance.PlaySfx(getKeySound, transform.position);
            // Disabling the key keeps it from being added again next frame, because
            // FindObjectsOfType skips inactive objects.
            key.gameObject.SetActive(false);
        }
    }
}
