using UnityEngine;

/// <summary>
/// A puzzle's completion component; PuzzleTempGOAdder keeps a reference to one. Nothing in the
/// tree shows more of it.
/// </summary>
public class Completion_Pc : MonoBehaviour {
}
