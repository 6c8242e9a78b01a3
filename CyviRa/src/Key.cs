using UnityEngine;

/// <summary>
/// A key lying in the world until a Keyring picks it up; keys are told apart by Name.
/// </summary>
public class Key : MonoBehaviour
{
    [SerializeField] private string _name;

    public string Name { get { return _name; } }
}
