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
		// As Room's solid walls: tileSize long, wallHeight high and wallThickness deep around the
		// object, one quad on the front (-Z) and one on the back (+Z).
		Vector3[] vertices = new Vector3[] {
			//Front side
			new Vector3(-tileSize/2, -wallHeight/2, -wallThickness/2),
			new Vector3(-tileSize/2, wallHeight/2, -wallThickness/2),
			new Vector3(tileSize/2, -wallHeight/2, -wallThickness/2),
			new Vector3(tileSize/2, wallHeight/2, -wallThickness/2),

			//Back side
			new Vector3(tileSize/2, -wallHeight/2, wallThickness/2),
			new Vector3(tileSize/2, wallHeight/2, wallThickness/2),
			new Vector3(-tileSize/2, -wallHeight/2, wallThickness/2),
			new Vector3(-tileSize/2, wallHeight/2, wallThickness/2),
		};

		Vector2[] uv = new Vector2[vertices.Length];
		Vector3[] normals = new Vector3[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			uv[i] = vertices[i];
			normals[i] = i < 4 ? Vector3.back : Vector3.forward;
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3, 4, 5, 6, 6, 5, 7 };
		mesh.uv = uv;
		mesh.normals = normals;
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
