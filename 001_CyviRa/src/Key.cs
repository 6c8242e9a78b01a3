using UnityEngine;

/// <summary>
/// A key the Keyring holds; keys are told apart by Name.
/// </summary>
[System.Serializable]
public class Key
{
    [SerializeField] private string _name;

    public string Name { get { return _name; } }
}
