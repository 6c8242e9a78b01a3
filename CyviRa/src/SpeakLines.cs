using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A set of lines a character can say; one is picked at random each time.
/// </summary>
[Serializable]
public class SpeakLines
{
    [SerializeField]
    private string[] _lines;

    public string GetRandom()
    {
        return _lines[Random.Range(0, _lines.Length)];
    }
}
