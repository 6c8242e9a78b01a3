using System.Collections.Generic;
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
		// As Room's walls: tileSize long, wallHeight high and wallThickness deep around the object,
		// with a doorSize gap at the bottom middle. The pieces left of, right of and above the gap
		// are each a quad on the front (-Z) and on the back (+Z).
		Rect[] pieces = new Rect[] {
			Rect.MinMaxRect(-tileSize/2, -wallHeight/2, -doorSize.x/2, wallHeight/2),
			Rect.MinMaxRect(doorSize.x/2, -wallHeight/2, tileSize/2, wallHeight/2),
			Rect.MinMaxRect(-doorSize.x/2, -wallHeight/2 + doorSize.y, doorSize.x/2, wallHeight/2)
		};

		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (Rect piece in pieces) {
			for (int side = -1; side <= 1; side += 2) {
				// The back quad runs the other way along X, so both sides face outwards.
				float xStart = side < 0 ? piece.xMin : piece.xMax;
				float xEnd = side < 0 ? piece.xMax : piece.xMin;
				int first = vertices.Count;
				vertices.Add(new Vector3(xStart, piece.yMin, side * wallThickness/2));
				vertices.Add(new Vector3(xStart, piece.yMax, side * wallThickness/2));
				vertices.Add(new Vector3(xEnd, piece.yMin, side * wallThickness/2));
				vertices.Add(new Vector3(xEnd, piece.yMax, side * wallThickness/2));
				for (int i = first; i < vertices.Count; i++) {
					normals.Add(new Vector3(0, 0, side));
					uv.Add(vertices[i]);
				}
				triangles.AddRange(new int[] { first, first + 1, first + 2, first + 2, first + 1, first + 3 });
			}
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.uv = uv.ToArray();
		mesh.normals = normals.ToArray();
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
