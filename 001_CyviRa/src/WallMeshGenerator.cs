using UnityEngine;

public class WallMeshGenerator : MonoBehaviour {
	public float tileSize;
	public float wallHeight;
	public float wallThickness;
	/// <summary>
	/// The menu label GenerateWalls calls GenerateDoorway; renaming either changes the entry.
	/// </summary>
	[ContextMenu("GenerateWalls")]
	public void GenerateDoorway() {
	}
}
