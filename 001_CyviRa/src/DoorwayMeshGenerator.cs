using UnityEngine;

public class DoorwayMeshGenerator : MonoBehaviour {
	public float tileSize;
	public float wallHeight;
	public Vector2 doorSize;
	public float wallThickness;

	/// <summary>
	/// The inspector menu entry is labelled GenerateWalls but runs GenerateDoorway.
	/// </summary>
	[ContextMenu("GenerateWalls")]
	public void GenerateDoorway() {
	}
}
