/*
 * Builds and runs one room of a generated maze around the room's own GameObject, which carries the
 * floor mesh, renderer and box collider. A room is first moved next to a neighbour with
 * PlaceRoomBasedOnConnection or PlaceRoomBasedOnExitPosition. PlaceDoors then parents its doors
 * and fills doorPositions, and Initialize builds the four wall meshes, an optional ceiling and a
 * hidden puzzle indicator. AddSpecialContent, RemoveSpecialContent, SetupPuzzle and ShatterWall
 * all work on the walls or indicator that Initialize created. VisualizeRoom and DevisualizeRoom
 * toggle what is shown and raise OnRoomVisualized. Wall thickness, wall height and tile size are
 * static fields copied from DungeonGenerator.Instance, so all rooms share them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A maze room: builds four wall meshes (with or without a door opening), an optional ceiling and a
/// puzzle indicator, places doors and neighbouring rooms, and toggles visibility of its contents.
/// </summary>
public class Room: MonoBehaviour
{
    /// <summary>
    /// Per-wall record. Initialize fills gameObject, renderer, filter, mesh and collider1, while
    /// ShatterWall reads collider2, brokenWallObject and wallDoor.
    /// </summary>
    [Serializable]
    public class WallInfo
    {
        public GameObject gameObject;
        public GameObject breakableObject;
        public MeshRenderer renderer;
        public MeshFilter filter;
        public Mesh mesh;
        /// <summary>
        /// Added by Initialize only after the wall mesh is assigned, so Unity can size the box to
        /// that mesh's bounds.
        /// </summary>
        public BoxCollider collider1;
        /// <summary>
        /// Optional: ShatterWall tests it with Unity's object-to-bool check before disabling it.
        /// </summary>
        public BoxCollider collider2;
        public float uvXOffset;
        public float breakablePartOffset;
        /// <summary>
        /// ShatterWall activates it unconditionally, so it must be set before that call.
        /// </summary>
        public GameObject brokenWallObject;
        /// <summary>
        /// When ShatterWall runs without ignoreHoleHider, this door's first child is activated; the
        /// door needs at least one child.
        /// </summary>
        public Door wallDoor;
    }

    [Serializable]
    public class Teleport
    {
        public bool Stalker;
        public Transform Point;
    }

    /// <summary>
    /// Built by the Exits property, one per wall. neighbour is null when that wall has no door.
    /// </summary>
    public class Exit
    {
        public Room neighbour;
        public bool isCorner;
    }

    /// <summary>
    /// Built by Entrances. Example for wall 0 of a room at the origin with size.y 10 and tileSize
    /// 2: last (0,0,5), lastEntrance (0,0,7), active (0,0,0).
    /// </summary>
    public class Entrance
    {
        public Vector3 last;
        public Vector3 lastEntrance;
        public Vector3 active;
    }

    /// <summary>
    /// AddSpecialContent and RemoveSpecialContent only act on Item; None only records the value.
    /// </summary>
    public enum RoomContents { None, Item }

    /// <summary>
    /// Signature of OnRoomVisualized. VisualizeRoom passes true and DevisualizeRoom passes false.
    /// </summary>
    public delegate void d_room(Room room, bool visualized);

    /// <summary>
    /// Extra floor objects retextured by RemoveSpecialContent in theme 1. Each entry needs both a
    /// MeshRenderer and a MeshFilter, or that loop throws.
    /// </summary>
    public List<GameObject> floors;
    /// <summary>
    /// Grid cell set by PlaceRoomBasedOnConnection. Exits compares it with
    /// DungeonGenerator.Instance.dungeonSize to tell which walls are on the outer edge.
    /// </summary>
    public Vector2Int coords;
    /// <summary>
    /// One fraction per door slot, read as doorPosition by GenerateDoorWall. PlaceDoors sizes it to
    /// doors.Length and writes 1 for every non-null door, leaving 0 elsewhere.
    /// </summary>
    public float[] doorPositions;
    /// <summary>
    /// Indexed by wall: 0 N (+Z), 1 S (-Z), 2 E (+X), 3 W (-X). A null entry is a solid wall, and
    /// Initialize, Exits and RegenerateRoom index slots 0 to 3.
    /// </summary>
    public Door[] doors;
    /// <summary>
    /// Initialize places N/S walls at ±size.y/2 on Z and E/W walls at ±size.x/2 on X. The
    /// placement, exit and inside-test helpers use size.y on both axes.
    /// </summary>
    public Vector2 size;
    /// <summary>
    /// x is the door's width and y its height for N/S walls; Initialize passes the two swapped for
    /// E/W walls.
    /// </summary>
    public Vector2 doorSize;
    public bool untouchable;
    /// <summary>
    /// Set false by Initialize and DevisualizeRoom, and true by VisualizeRoom.
    /// </summary>
    protected bool visualized;

    public Room[] connectedRooms;
    public RoomContents specialContents;
    /// <summary>
    /// Copied into the ItemTrigger by AddSpecialContent. RemoveSpecialContent also uses it directly
    /// as a walls index, so it must be 0..3 there.
    /// </summary>
    public int itemIndex;
    public WallInfo[] walls;
    
    [HideInInspector]
    public bool itemCollected;
    [HideInInspector]
    public bool isFinished;
    /// <summary>
    /// Set by SetupPuzzle; nothing in Room clears it.
    /// </summary>
    [HideInInspector]
    public bool hasPuzzle;
    public Teleport[] Teleports;
    protected List<GameObject> wallGraffities;
    /// <summary>
    /// Created inactive by Initialize just under the ceiling height. VisualizeRoom and
    /// DevisualizeRoom toggle it, and SetupPuzzle parents its prefab under it.
    /// </summary>
    protected GameObject puzzleIndicator;

    protected int[] doorWallTriangles;
    protected int[] noDoorWallTriangles;
    /// <summary>
    /// Filled by Initialize from the floor mesh and read back with reversed winding for the
    /// ceiling.
    /// </summary>
    protected int[] floorTriangles;
    protected int[] ceilingTriangles;
    /// <summary>
    /// Eight normals for the eight vertices of GenerateNoDoorWall. The front quad (z 0) gets -Z and
    /// the back quad (z -wallThickness) gets +Z.
    /// </summary>
    protected Vector3[] noDoorWallNormals;
    /// <summary>
    /// GenerateDoorWall reads only entries 0 and 4, choosing between them by the sign of each
    /// vertex's z.
    /// </summary>
    protected Vector3[] doorWallNormals;

    /// <summary>
    /// Static, so one flag serves every Room instance, together with the three statics below.
    /// </summary>
    protected static bool gotGenParameters;
    /// <summary>
    /// These three statics default to 0 until some method copies them from
    /// DungeonGenerator.Instance. Properties such as Floor, Wall and CheckIfInside read them
    /// without refreshing.
    /// </summary>
    protected static float wallThickness;
    protected static float wallHeight;
    protected static float tileSize;

    /// <summary>
    /// Public delegate field, invoked with ?. so a room with no subscribers skips the call.
    /// </summary>
    public d_room OnRoomVisualized;

    public bool Visualized => visualized;
    public Vector3 Position => transform.position;
    public Vector2 RoomSize => size;
    /// <summary>
    /// The room's own GameObject; Initialize reads its MeshRenderer, MeshFilter and BoxCollider as
    /// the floor.
    /// </summary>
    public GameObject floor => gameObject;

    // Spawn points: a random spot on the floor or the ceiling, against a wall, or a step in front
    // of one.
    public Vector3 Floor => transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f) * (size.x / 2 - wallThickness), 0,
        UnityEngine.Random.Range(-1f, 1f) * (size.y / 2 - wallThickness));
    /// <summary>
    /// Floor picks x within ±(size.x/2 - wallThickness) and z within ±(size.y/2 - wallThickness),
    /// e.g. ±4 and ±3 for a 10x8 room with thickness 1. Ceiling draws its own separate Floor sample
    /// and lifts it by wallHeight.
    /// </summary>
    public Vector3 Ceiling => Floor + new Vector3(0, wallHeight, 0);
    /// <summary>
    /// Half a wall thickness in from a random wall's centre line, slid a random distance along that
    /// wall.
    /// </summary>
    public Vector3 Wall => WallPoint(wallThickness / 2);
    /// <summary>
    /// One tileSize further into the room than Wall, so a spawned object stands clear of the wall
    /// face.
    /// </summary>
    public Vector3 WallPosition => WallPoint(wallThickness / 2 + tileSize);

    /// <summary>
    /// One exit per wall (0 N, 1 S, 2 E, 3 W): the room behind that wall's door, and whether the
    /// wall is on the dungeon's outer edge.
    /// </summary>
    public List<Exit> Exits
    {
        get
        {
            // Index of the last cell on each axis, e.g. dungeonSize (5,5) gives (4,4). A room at y
            // 4 is then on the north edge.
            Vector2Int last = DungeonGenerator.Instance.dungeonSize - Vector2Int.one;
            // Order N, S, E, W matches the door and exit indices, so edges[i] belongs to wall i.
            bool[] edges = { coords.y == last.y, coords.y == 0, coords.x == last.x, coords.x == 0 };
            List<Exit> exits = new List<Exit>();
            // neighbour is whichever of the door's two rooms is not this one, compared by
            // reference. A door whose room1 is this room yields room2.
            for (int i = 0; i < 4; i++)
                exits.Add(new Exit
                {
                    neighbour = doors[i] == null ? null : doors[i].room1 == this ? doors[i].room2 : doors[i].room1,
                    isCorner = edges[i]
                });
            // A new list on every read, so callers may change it without affecting the room.
            return exits;
        }
    }

    /// <summary>
    /// A new array of four Entrance objects on every read, one per wall, built from
    /// FindExitPosition.
    /// </summary>
    public Entrance[] Entrances
    {
        get
        {
            Entrance[] entrances = new Entrance[4];
            for (int i = 0; i < 4; i++)
            {
                // Wall centre at the room's height. The next step uses its direction from the
                // centre to push one tile further out.
                Vector3 exit = FindExitPosition(i);
                entrances[i] = new Entrance
                {
                    last = exit,
                    lastEntrance = exit + (exit - transform.position).normalized * tileSize,
                    active = transform.position
                };
            }
            return entrances;
        }
    }

    /// <summary>
    /// Needs a MeshRenderer, MeshFilter and BoxCollider on this object and at least four doors
    /// slots. It also needs doorPositions entries for every door and a non-null additionalPrefab,
    /// since Instantiate throws on null. Each call adds new wall, ceiling and indicator children.
    /// </summary>
    public void Initialize(Material wallMat, Material floorMat, Material ceilingMat,
        GameObject additionalPrefab)
	{
		// gotGenParameters is never set true in this class, so these statics are re-read from
		// DungeonGenerator on every call that has this block.
		if(!gotGenParameters)
		{
			wallThickness = DungeonGenerator.Instance.wallThickness;
			wallHeight = DungeonGenerator.Instance.wallHeight;
			tileSize = DungeonGenerator.Instance.tileSize;
		}
        // The room starts hidden; the puzzle indicator is also created inactive at the end of this
        // method.
        visualized = false;

        Material[] materials;
        MeshRenderer renderer = GetComponent<MeshRenderer>();
        // This object's own renderer is the floor, so it gets floorMat.
        renderer.material = floorMat;
        MeshFilter filter = GetComponent<MeshFilter>();
        // Cached so the ceiling can reuse the floor's triangle list with reversed winding.
        floorTriangles = filter.mesh.triangles;

        BoxCollider boxCollider = GetComponent<BoxCollider>();
        // The collider is disabled while its size changes and then enabled again; the 0.1 trims
        // keep it just inside the room footprint, e.g. a 10x8 room gives 9.9 x 0.1 x 7.9.
        boxCollider.enabled = false;
        boxCollider.size = new Vector3(size.x - 0.1f, 0.1f, size.y - 0.1f);
        boxCollider.enabled = true;
        // One quad: two triangles, four vertices sharing one normal.
        noDoorWallTriangles = new int[6];
        noDoorWallNormals = new Vector3[8];
        //Z+ normals
        noDoorWallNormals[0] = new Vector3(0,0,-1);
        noDoorWallNormals[1] = new Vector3(0,0,-1);
        noDoorWallNormals[2] = new Vector3(0,0,-1);
        noDoorWallNormals[3] = new Vector3(0,0,-1);
        //Z- normals
        noDoorWallNormals[4] = new Vector3(0,0,1);
        noDoorWallNormals[5] = new Vector3(0,0,1);
        noDoorWallNormals[6] = new Vector3(0,0,1);
        noDoorWallNormals[7] = new Vector3(0,0,1);

        // The first four face -Z and the last four face +Z; GenerateDoorWall gives each of its
        // vertices the normal of the side it lies on.
        doorWallNormals = new Vector3[8];
        //Z+ normals
        doorWallNormals[0] = new Vector3(0,0,-1);
        doorWallNormals[1] = new Vector3(0,0,-1);
        doorWallNormals[2] = new Vector3(0,0,-1);
        doorWallNormals[3] = new Vector3(0,0,-1);
        //Z- normals
        doorWallNormals[4] = new Vector3(0,0,1);
        doorWallNormals[5] = new Vector3(0,0,1);
        doorWallNormals[6] = new Vector3(0,0,1);
        doorWallNormals[7] = new Vector3(0,0,1);

        // Wall generation

        walls = new WallInfo[4];
        //NS walls
        for (int i = 0; i < 2; i++)
        {
            // Stays 0 for a solid wall, where GenerateNoDoorWall ignores it.
            float doorPosition = 0;
            // A null entry in doors means a solid wall; doors must hold at least four entries.
            bool useDoor = doors[i] != null;
            if(useDoor)
                doorPosition = doorPositions[i];
            
            walls[i] = new WallInfo();
            // Slot 0 is the north wall at +size.y/2, slot 1 the south wall at -size.y/2.
            GameObject wall = new GameObject(i == 0 ? "Wall Z+" : "Wall Z-");
            wall.transform.parent = transform;
            walls[i].gameObject = wall;
            // Mesh y runs from -wallHeight/2 to +wallHeight/2, so raising the wall by half its
            // height puts its base on the floor, e.g. height 4 gives a wall from 0 to 4.
            wall.transform.localPosition = new Vector3(0,wallHeight/2, i == 0 ? size.y/2 : -size.y/2);
            // The S wall turns 180°, so in both walls the local -Z side faces the room centre.
            // That is the side the front normals point to.
            wall.transform.localRotation = Quaternion.Euler(0, i * 180, 0);
            wall.AddComponent<MeshFilter>();
            wall.AddComponent<MeshRenderer>();
            walls[i].filter = wall.GetComponent<MeshFilter>();
            walls[i].renderer = wall.GetComponent<MeshRenderer>();
            // The wall mesh has a single submesh, drawn with the wall material.
            materials = new Material[1];
            materials[0] = wallMat;
            
            walls[i].renderer.materials = materials;

            // A door slot that is filled gets the wall with a gap; an empty slot gets the plain
            // slab.
            if (useDoor)
                GenerateDoorWall(size, doorSize, doorPosition, walls[i]);
            else
                GenerateNoDoorWall(size, walls[i]);

            // Keeps a separate Mesh copy of the generated geometry in WallInfo, apart from the
            // filter's mesh.
            walls[i].mesh = new Mesh();
            // Reading filter.mesh makes Unity give the filter its own instance of the shared mesh;
            // its arrays are then copied into walls[i].mesh.
            walls[i].mesh.vertices = walls[i].filter.mesh.vertices;
            walls[i].mesh.uv = walls[i].filter.mesh.uv;
            walls[i].mesh.triangles = walls[i].filter.mesh.triangles;
            walls[i].mesh.normals = walls[i].filter.mesh.normals;

            // Added after the mesh so it can fit the finished geometry.
            walls[i].collider1 = wall.AddComponent<BoxCollider>();
        }
        
        //EW walls
        for (int i = 2; i < 4; i++)
        {
            float doorPosition = 0;
            bool useDoor = doors[i] != null;
            if(useDoor)
                doorPosition = doorPositions[i];
            
            walls[i] = new WallInfo();
            // Slot 2 is the east wall at +size.x/2, slot 3 the west wall at -size.x/2.
            GameObject wall = new GameObject(i == 2 ? "Wall X+" : "Wall X-");
            wall.transform.parent = transform;
            walls[i].gameObject = wall;
            wall.transform.localPosition = new Vector3(i == 2 ? size.x/2 : -size.x/2,wallHeight/2, 0);
            wall.transform.localRotation = Quaternion.identity;
            // Turns the wall, level, to face the room's centre.
            wall.transform.localRotation = Quaternion.LookRotation(new Vector3(-wall.transform.localPosition.x, 0, 0));
            wall.AddComponent<MeshFilter>();
            walls[i].renderer = wall.AddComponent<MeshRenderer>();
            walls[i].filter = wall.GetComponent<MeshFilter>();
            walls[i].renderer = wall.GetComponent<MeshRenderer>();
            materials = new Material[1];
            materials[0] = wallMat;
            walls[i].renderer.materials = materials;
            
            if(useDoor)
                GenerateDoorWall(new Vector2(size.y, size.x), new Vector2(doorSize.y, doorSize.x), doorPosition, walls[i]);
            else
                GenerateNoDoorWall(new Vector2(size.y, size.x), walls[i]);
            
            walls[i].mesh = new Mesh();
            walls[i].mesh.vertices = walls[i].filter.mesh.vertices;
            walls[i].mesh.uv = walls[i].filter.mesh.uv;
            walls[i].mesh.triangles = walls[i].filter.mesh.triangles;
            walls[i].mesh.normals = walls[i].filter.mesh.normals;

            walls[i].collider1 = wall.AddComponent<BoxCollider>();
        }
        
        //Ceiling
        if (ceilingMat != null)
        {
            GameObject ceilingObject = new GameObject("Ceiling");
            ceilingObject.transform.parent = transform;
            // Half a wall up; the vertex lift below adds further height on top of this.
            ceilingObject.transform.localPosition = new Vector3(0, wallHeight / 2, 0);
            MeshFilter ceilingFilter = ceilingObject.AddComponent<MeshFilter>();
            MeshRenderer ceilingRenderer = ceilingObject.AddComponent<MeshRenderer>();
            materials = new Material[1];
            materials[0] = ceilingMat;
            ceilingRenderer.materials = materials;
            // The floor mesh is cloned so that reading its data never touches the shared asset.
            Mesh mesh = Instantiate(filter.sharedMesh);
            
            Vector3[] vertices = new Vector3[mesh.vertices.Length];
            Vector3[] normals = new Vector3[mesh.normals.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i] = mesh.vertices[i];
                // Lifts each vertex by size.x/2*tileSize - tileSize/2; e.g. size.x 4 and tileSize
                // 1 give 1.5 above the floor mesh.
                vertices[i] += new Vector3(0, size.x / 2 * tileSize - tileSize / 2, 0);
                // Normals are flipped so the ceiling faces down into the room.
                normals[i] = -mesh.normals[i];
            }

            // Sized from the cloned mesh, while the indices themselves come from floorTriangles
            // cached earlier.
            ceilingTriangles = new int[mesh.triangles.Length];
            // Swapping the 2nd and 3rd index of each triangle reverses winding so the faces are
            // visible from below. Requires floorTriangles to be at least as long as the cloned
            // mesh's triangle list.
            for (int i = 0; i < ceilingTriangles.Length; i += 3)
            {
                ceilingTriangles[i] = floorTriangles[i];
                ceilingTriangles[i + 2] = floorTriangles[i + 1];
                ceilingTriangles[i + 1] = floorTriangles[i + 2];
            }
            
            // UVs are copied unchanged, so the ceiling texture lines up with the floor's.
            Vector2[] uv = new Vector2[mesh.uv.Length];
            for (int i = 0; i < mesh.uv.Length; i++)
                uv[i] = mesh.uv[i];

            Mesh newMesh = new Mesh();
            
            newMesh.vertices = vertices;
            newMesh.triangles = ceilingTriangles;
            newMesh.uv = uv;
            newMesh.normals = normals;
            // Assigned as sharedMesh, so the ceiling filter uses this new mesh directly.
            ceilingFilter.sharedMesh = newMesh;
        }

        //Puzzle indicator

        puzzleIndicator = Instantiate(additionalPrefab, transform.position + new Vector3(0, wallHeight - wallHeight*0.05f, 0),
            Quaternion.identity, transform);
        // The indicator sits at 95% of wallHeight above the room origin, e.g. 3.8 for height 4. It
        // stays hidden until VisualizeRoom shows it.
        puzzleIndicator.SetActive(false);
    }

    /// <summary>
    /// True when position lies strictly inside the inner wall faces on X and Z, shrunk further by
    /// wallOffset. X is checked against size.y and Z against size.x; e.g. size.y 10, wallThickness
    /// 1, offset 0 allows x within ±4.5 of the centre.
    /// </summary>
    public bool CheckIfInside(Vector3 position, float wallOffset = 0f)
	{
		// Comparisons are strict, so a point exactly on a bound counts as outside. A negative
		// wallOffset widens the area instead of shrinking it.
		return transform.position.x - (size.y/2) + wallThickness/2 + wallOffset < position.x && position.x < transform.position.x + (size.y/2) - wallThickness/2 - wallOffset &&
			   transform.position.z - (size.x/2) + wallThickness/2 + wallOffset < position.z && position.z < transform.position.z + (size.x/2) - wallThickness/2 - wallOffset;
	}

    public void SetFinished(bool finished)
    {
        isFinished = finished;
    }

    /// <summary>
    /// Spawns at a random Floor point at the room's own height, parented to the room.
    /// </summary>
    public void InstantiateItem(CollectableItem item)
    {
        Instantiate(item, Floor, Quaternion.identity, transform);
    }

    /// <summary>
    /// The indicator prefab goes inside the room's puzzle indicator, shown while the room is
    /// visualized; Initialize must have run.
    /// </summary>
    public void SetupPuzzle(GameObject indicatorPrefab)
    {
        hasPuzzle = true;
        // Instantiate with a parent keeps the prefab's local values relative to the indicator. The
        // copy therefore shows and hides with the indicator.
        Instantiate(indicatorPrefab, puzzleIndicator.transform);
    }

    /// <summary>
    /// Picks a random wall, gets the vector from the centre to that wall's centre, and moves back
    /// inward by distance. It then slides sideways up to the wall half-length minus wallThickness.
    /// Example: size.y 10, thickness 1, distance 0.5, wall 0 gives centre + (x, 0, 4.5) with x in
    /// ±4.
    /// </summary>
    private Vector3 WallPoint(float distance)
    {
        Vector3 outward = FindExitPosition(UnityEngine.Random.Range(0, 4)) - transform.position;
        // Up crossed with a horizontal outward vector is horizontal and perpendicular to it, e.g.
        // up × +Z gives +X.
        Vector3 along = Vector3.Cross(Vector3.up, outward).normalized * UnityEngine.Random.Range(-1f, 1f) *
                        (outward.magnitude - wallThickness);
        return transform.position + outward - outward.normalized * distance + along;
    }

    /// <summary>
    /// Records the contents first, so RemoveSpecialContent later knows which branch to undo.
    /// </summary>
    public void AddSpecialContent(RoomContents contents)
    {
        specialContents = contents;

        // Only RoomContents.Item adds anything; any other value just records the content.
        switch (contents)
        {
            case RoomContents.None:
                break;
            case RoomContents.Item:
                // Height band for the visual, e.g. wallHeight 4 and thickness 0.6 give 0.2 to 3.8.
                float maxHeight = wallHeight - wallThickness / 3;
                float minHeight = wallThickness / 3;
                // Random.Range with ints excludes the upper bound, so item is 0..2 and randomWall
                // is 0..3.
                int item = UnityEngine.Random.Range(0, 3);
                int randomWall = UnityEngine.Random.Range(0, 4);
                // Created at the scene root and parented to the room only after its final position
                // and rotation are set.
                GameObject visual = new GameObject();
                switch (item)
                {
                    case 0:
                        visual.AddComponent<SpriteRenderer>();
                        visual.GetComponent<SpriteRenderer>().sprite =
                            Resources.Load<Sprite>(@"Sprites/doorIcon");
                        break;
                    case 1:
                        visual.AddComponent<ParticleSystem>();
                        // ParticleSystem.main is a struct view onto the system, so setting prewarm
                        // through the copy still changes the component.
                        ParticleSystem.MainModule main = visual.GetComponent<ParticleSystem>().main;
                        main.prewarm = true;
                        // Each call makes a fresh Material, so later texture changes affect only
                        // this particle renderer.
                        visual.GetComponent<ParticleSystemRenderer>().material = new Material(Shader.Find("Legacy Shaders/Particles/Additive"));
                        visual.GetComponent<ParticleSystemRenderer>().material.mainTexture =
                            Resources.Load<Texture2D>(@"Textures/CandleGlow");
                        break;
                    case 2:
                        visual.AddComponent<MeshFilter>();
                        visual.AddComponent<MeshRenderer>();
                        Mesh mesh = new Mesh();
                        visual.GetComponent<MeshFilter>().mesh = mesh;
                        visual.transform.localScale = new Vector3(size.x, size.y, 0);
                        MeshRenderer meshRenderer = visual.GetComponent<MeshRenderer>();
                        Material mat = Resources.Load<Material>(@"Materials/PuzzleItem");
                        // Copying the loaded material keeps changes on this renderer from reaching
                        // the shared asset.
                        mat = new Material(mat);
                        meshRenderer.material = mat;
                        break;
                }

                // The chosen wall's exit is where its door stands, and is there on a wall without one.
                visual.transform.position = FindExitPosition(randomWall);
                visual.transform.position = new Vector3(visual.transform.position.x,
                    UnityEngine.Random.Range(minHeight, maxHeight), visual.transform.position.z);
                // The trigger goes on the chosen wall's object and carries this room's itemIndex,
                // so itemIndex must be set before this call.
                walls[randomWall].gameObject.AddComponent<ItemTrigger>().itemIndex =
                    itemIndex;
                // Overwrites the earlier position: the visual ends up mid-height, two wall
                // thicknesses from the centre on the side away from the chosen wall.
                visual.transform.position = transform.position +
                                            new Vector3(0, wallHeight / 2, 0) +
                                            (transform.position - FindExitPosition(randomWall)).normalized *
                                            (wallThickness * 2);
                // Direction from the centre toward the chosen wall; LookRotation points the
                // visual's forward axis at that wall.
                Vector3 forward = FindExitPosition(randomWall) - transform.position;
                visual.transform.rotation = Quaternion.LookRotation(forward, Vector3.up);
                // Setting parent keeps the world position just computed.
                visual.transform.parent = transform;
                break;
        }
    }

    /// <summary>
    /// Retextures walls, floor and ceiling of an Item room into one of three random themes and adds
    /// graffiti to every wall plus one more on walls[itemIndex].
    /// </summary>
    public void RemoveSpecialContent()
    {
        // Any value other than Item does nothing.
        switch (specialContents)
        {
            case RoomContents.Item:
                // Theme 0 keeps the defaults set below, 1 is the flame set, 2 the puzzle set.
                int item = UnityEngine.Random.Range(0, 3);
                Material gen = Resources.Load<Material>(@"Materials/Basic");
                // A copy, so tinting it leaves the Basic asset unchanged. All four walls then
                // share this one copy.
                Material wallMat = new Material(gen);
                // Defaults used for item 0; cases 1 and 2 overwrite them.
                wallMat.color = new Color(0.7f, 0.7f, 0.7f);
                Material floorMat = Resources.Load<Material>(@"Materials/Tile_Iron");
                GameObject wallPrefab = Resources.Load<GameObject>(@"Graffities/DoorIconSketch");
                switch (item)
                {
                    case 1: //Flame
                        gen = Resources.Load<Material>(@"Materials/OGWall");
                        wallMat = new Material(gen);
                        floorMat = Resources.Load<Material>(@"Materials/Tile_Dirt");
                        wallPrefab = Resources.Load<GameObject>(@"Graffities/CandleSketch");
                        break;
                    case 2: //Puzzle
                        gen = Resources.Load<Material>(@"Materials/AsyleWall");
                        wallMat = new Material(gen);
                        floorMat = Resources.Load<Material>(@"Materials/AsyleFloor");
                        // Theme 2 keeps the default wallPrefab, so its graffiti is the same as
                        // theme 0's.
                        wallMat.color = new Color(0.7f, 0.7f, 0.7f);
                        break;
                }

                for (int i = 0; i < 4; i++)
                {
                    // Assigning renderer.material replaces the wall's material with wallMat for
                    // this renderer only.
                    walls[i].renderer.material = wallMat;

                    // Graffiti sits just outside half a wall thickness from the room centre toward
                    // the wall: thickness/2 + thickness/80, e.g. 0.5125 for thickness 1.
                    GameObject wallGraffity = Instantiate(wallPrefab,
                        (walls[i].gameObject.transform.position - transform.position).normalized *
                        (wallThickness / 2 + wallThickness / 80) + transform.position,
                        walls[i].gameObject.transform.rotation, transform);
                    // Graffiti height is random between half a thickness and wallHeight minus half
                    // a thickness, e.g. 0.5 to 3.5 for height 4 and thickness 1.
                    wallGraffity.transform.position = new Vector3(wallGraffity.transform.position.x,
                        UnityEngine.Random.Range(wallThickness / 2, wallHeight - wallThickness / 2),
                        wallGraffity.transform.position.z);
                }

                gen = Resources.Load<Material>(@"Materials/Basic");
                // A fresh copy of Basic for the ceiling, tinted per theme below.
                Material ceilMat = new Material(gen);
                if (item == 1)
                {
                    // Brown ceiling for the flame theme; only this theme retextures the floors.
                    ceilMat.color = new Color(137 / 255f, 101 / 255f, 59 / 255f);
                    // GetComponentInChildren also searches this object itself, so this may add the
                    // room's own floor to floors.
                    floors.Add(GetComponentInChildren<MeshRenderer>().gameObject);
                    MeshRenderer floor = GetComponent<MeshRenderer>();
                    floor.material = floorMat;
                    // Each listed floor gets the flame floor material, and its UV distribution
                    // metrics are recalculated for the new texture.
                    foreach (GameObject localFloor in floors)
                    {
                        MeshRenderer renderer = localFloor.GetComponent<MeshRenderer>();
                        renderer.material = floorMat;
                        localFloor.GetComponent<MeshFilter>().mesh.RecalculateUVDistributionMetrics();
                    }

                    floor.material = floorMat;
                    floor.GetComponent<MeshFilter>().mesh.RecalculateUVDistributionMetrics();
                }
                else
                {
                    // Dark red ceiling for themes 0 and 2.
                    ceilMat.color = new Color(0.5f, 0.1f, 0.1f);
                }

                // The ceiling is the child Initialize named so; a room built without a ceiling
                // material has none.
                MeshRenderer ceiling = Array.Find(GetComponentsInChildren<MeshRenderer>(), r => r.gameObject.name == "Ceiling");
                if (ceiling != null)
                    ceiling.material = ceilMat;
                // itemIndex must be 0..3 here because it indexes walls.
                walls[itemIndex].renderer.material = wallMat;

                // Extra graffiti on the item wall, without the random height the loop applies. The
                // direction to the wall centre includes the wall's wallHeight/2 rise, e.g. wall 0
                // with height 4, size.y 10 and thickness 1 gives an offset of about (0, 0.19,
                // 0.48).
                Instantiate(wallPrefab,
                    (walls[itemIndex].gameObject.transform.position - transform.position).normalized *
                    (wallThickness / 2 + wallThickness / 80) + transform.position,
                    walls[itemIndex].gameObject.transform.rotation, transform);
                break;
        }
    }

    /// <summary>
    /// Parents each existing door to this room on its wall's side and marks its position as 1. Must
    /// run before Initialize, which reads doorPositions.
    /// </summary>
    public void PlaceDoors()
    {
        // Refreshes the shared statics, then places each door on its wall's centre line at floor
        // height.
        if(!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }
        
        // Sized to doors.Length; slots with no door keep 0.
        doorPositions = new float[doors.Length];
        for (int i = 0; i < 2; i++)
            if (doors[i] != null)
            {
                doors[i].transform.parent = transform;
                // N at +size.y/2 and S at -size.y/2 on Z; their rotation is left as it was.
                doors[i].transform.localPosition = new Vector3(0, 0, i == 0 ? size.y / 2 : -size.y / 2);
                
                // Read by Initialize as this wall's doorPosition.
                doorPositions[i] = 1;
            }

        // Doors 2 and 3 sit at +size.x/2 and -size.x/2 and are then turned like the E/W walls.
        for (int i = 2; i < 4; i++)
            if (doors[i] != null)
            {
                doors[i].transform.parent = transform;
                doors[i].transform.localPosition = new Vector3(i == 2 ? size.x / 2 : -size.x / 2, 0, 0);
                doors[i].transform.localRotation = Quaternion.identity;
                doors[i].transform.localRotation = Quaternion.LookRotation(-doors[i].transform.localPosition);
                
                doorPositions[i] = 1;
            }
    }

    /// <summary>
    /// Places this room next to room across connectedWall and takes the matching coords; every
    /// offset uses size.y, so rooms are assumed square in placement.
    /// </summary>
    public void PlaceRoomBasedOnConnection(Room room, int connectedWall)
    {
        // Room and this room must already have their sizes set; the switch copies the neighbour's
        // coords plus one step.
        if(!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }
        // Example: neighbour at the origin with coords (2,3), size.y 10, connectedWall 2 gives
        // coords (3,3) and position (10,0,0). Values outside 0..3 change neither.
        switch (connectedWall)
        {
            case 0:
                coords = room.coords + Vector2Int.up;
                transform.position = room.transform.position + new Vector3(0,0,size.y);
                break;
            case 1:
                coords = room.coords + Vector2Int.down;
                transform.position = room.transform.position + new Vector3(0,0,-size.y);
                break;
            case 2:
                coords = room.coords + Vector2Int.right;
                transform.position = room.transform.position + new Vector3(size.y,0,0);
                break;
            case 3:
                coords = room.coords + Vector2Int.left;
                transform.position = room.transform.position + new Vector3(-size.y,0,0);
                break;
        }
    }

    /// <summary>
    /// Places this room so that the given exit position lies on the opposite wall; offsets use
    /// size.y, matching FindExitPosition.
    /// </summary>
    public void PlaceRoomBasedOnExitPosition(int exitIndex, Vector3 position)
    {
        if (!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }

        // Example: exitIndex 0, position (0,0,25), size.y 10 gives a centre at (0,0,15), a full
        // size.y back from the position. Values outside 0..3 leave the position unchanged.
        switch (exitIndex)
        {
            case 0: //N
                transform.position = position + new Vector3(0,0,-size.y);
                break;
            case 1: //S
                transform.position = position + new Vector3(0,0,size.y);
                break;
            case 2: //E
                transform.position = position + new Vector3(-size.y,0,0);
                break;
            case 3: //W
                transform.position = position + new Vector3(size.y,0,0);
                break;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Unity sends this only when a trigger collider is involved and a Rigidbody takes part;
        // the tag check ignores everything but the player.
        if (other.tag == "Player")
            DungeonGenerator.Instance.PlayerEntersRoom(this);
    }

    /// <summary>
    /// Marks the room visible and raises OnRoomVisualized. With impairedVisibility, walls get a
    /// transparent fade shader and enemy and collectible models are shown with the room.
    /// </summary>
    public void VisualizeRoom(bool impairedVisibility = false)
    {
        if(!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }
        visualized = true;
        // Only this branch touches wall materials, enemy models and collectibles.
        if (impairedVisibility)
        {
            foreach (var wall in walls)
            {
                // Reading renderer.material gives each wall its own material instance before the
                // colour and shader change.
                wall.renderer.material.color = new Color(0,0,0,0);
                wall.renderer.material.shader = Shader.Find("Custom/FadeShader");
            }
            foreach (var generatedEnemy in GetComponentsInChildren<Enemy>())
            {
                // Called before each use of model, here and in DevisualizeRoom.
                generatedEnemy.Initialize3DModel();
                generatedEnemy.model.SetActive(visualized);
            }
            foreach (var generatedCollectible in GetComponentsInChildren<CollectableItem>())
                generatedCollectible.model.SetActive(visualized);
        }

        // Subscribers hear of the change before the indicator is updated below.
        OnRoomVisualized?.Invoke(this, visualized);
        if (puzzleIndicator != null)
        {
            // A collected item keeps the indicator hidden even while the room is shown.
            if (itemCollected == false)
                puzzleIndicator.SetActive(visualized);
            else
                puzzleIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Hides enemy models and the puzzle indicator. Collectibles are left as they are.
    /// </summary>
    public void DevisualizeRoom()
    {
        if (!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }

        // Enemy models are hidden every time, whatever visibility mode VisualizeRoom used.
        visualized = false;
        foreach (var generatedEnemy in GetComponentsInChildren<Enemy>())
        {
            generatedEnemy.Initialize3DModel();
            generatedEnemy.model.SetActive(visualized);
        }
        OnRoomVisualized?.Invoke(this, visualized);
        if (puzzleIndicator != null)
        {
            // Hidden regardless of itemCollected, since visualized is now false.
            puzzleIndicator.SetActive(visualized);
        }
    }

    /// <summary>
    /// Returns the centre of wall wallIndex (0 N, 1 S, 2 E, 3 W) at floor height; any other index
    /// gives Vector3.zero.
    /// </summary>
    public Vector3 FindExitPosition(int wallIndex)
    {
        if (!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }
        // Offsets are half of size.y on both axes, e.g. a room at the origin with size.y 10 gives
        // N (0,0,5) and E (5,0,0).
        switch (wallIndex)
        {
            case 0: //N
                return transform.position + new Vector3(0,0,size.y/2);
            case 1: //S
                return transform.position-new Vector3(0,0,size.y/2);
            // The E/W offsets match where Initialize builds those walls only when size.x equals
            // size.y; e.g. size (10,6) gives an E exit at +3, while the E wall sits at +5.
            case 2: //E
                return transform.position+new Vector3(size.y/2,0,0);
            case 3: //W
                return transform.position + new Vector3(-size.y / 2, 0, 0);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns the first door whose offset from this room, shifted by half a room toward its wall,
    /// equals the offset of room's exit on the same index from the door; null when none match.
    /// Vector3 == compares approximately.
    /// </summary>
    public Door FindConnectingDoor(Room room)
    {
        // Null slots are skipped, and the first door passing its test is returned.
        foreach (var door in doors)
        {
            if (door == null)
                continue;
            switch (door.Index)
            {
                case 0:
                    // Example: this room at the origin, size.y 10, door at (0,0,5): the left side
                    // is (0,0,10). So the test passes when room's N exit is at (0,0,15), i.e. room
                    // is centred at (0,0,10).
                    if (door.transform.position - transform.position + new Vector3(0,0,size.y/2) ==
                        room.FindExitPosition(door.Index) - door.transform.position)
                        return door;
                    break;
                case 1:
                    if (door.transform.position-transform.position + new Vector3(0,0,-size.y/2) ==
                        room.FindExitPosition(door.Index) - door.transform.position)
                        return door;
                    break;
                case 2:
                    if (door.transform.position-transform.position+new Vector3(size.y/2,0,0) ==
                        room.FindExitPosition(door.Index) - door.transform.position)
                        return door;
                    break;
                case 3:
                    if (door.transform.position - transform.position + new Vector3(-size.y/2,0,0) ==
                        room.FindExitPosition(door.Index) - door.transform.position)
                        return door;
                    break;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Builds a wall with a door gap: bottom and top rows of box segments left and right of
    /// stepSize, the gap height being doorSize.y. The 64 vertices are 8-vertex boxes indexed by the
    /// triangle list below.
    /// </summary>
    protected void GenerateDoorWall(Vector2 size, Vector2 doorSize, float doorPosition, WallInfo wall)
    {
        //Door wall, bottom part
        float xPosWorld = -(size.x / 2) + (doorSize.x / 2);
        float xPosWorldInv = (size.x / 2) - (doorSize.x / 2);

        float doorHalfMeterX = doorSize.x / 4;
        float wallQuarterMeterXExtended = doorHalfMeterX + (((size.x / 2) - (doorSize.x / 2)) / 2);
        float doorHalfMeterZ = doorSize.x / 4;
        float wallQuarterMeterZExtended = doorHalfMeterZ + (((size.x / 2) - (doorSize.x / 2)) / 2);
        float doorHalfMeterY = doorSize.y / 4;
        float wallQuarterMeterYExtended = doorHalfMeterY + (wallHeight - doorSize.y / 2) / 2;

        float stepSize;
        float stepSizeInv;
        float yxOffset;
        float doorCenter;
        float doorCenterInv;

        // doorPosition scales along the wall: 0.5 centres the door (stepSize 0), and 1 puts it at
        // +size.x/2. PlaceDoors always writes 1.
        stepSize = (doorPosition * size.x) - (size.x / 2);
        stepSizeInv = (size.x / 2) - (doorPosition * size.x);
        // Equals doorSize.x*size.x/2; e.g. door 2 and wall 10 give 10.
        yxOffset = (doorSize.x * size.x) - ((doorSize.x * size.x) / 2);
        
        // With the example numbers, doorCenter = 5 * -10 = -50; it shifts every u coordinate
        // below.
        doorCenter = (stepSize) * -yxOffset;
        doorCenterInv = (stepSizeInv) * -yxOffset;
        
         // Every x is -size.x/2+t/2, stepSize-t/2, stepSize+t/2 or size.x/2-t/2; every y is the
         // bottom, bottom+doorSize.y or the top; every z is ±t/2. The first 32 vertices lie in the
         // lower band and the last 32 in the upper band, e.g. wallHeight 4 and doorSize.y 2.5 give
         // bands -2..0.5 and 0.5..2.
         Vector3[] vertices = new Vector3[]
        {
            //Bottom left door region
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2,           -wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2,           +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2,           -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2,           +wallThickness/2),
            
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,  -wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,  +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,  -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,  +wallThickness/2),

            //Bottom left segment
            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2,			-wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2,			+wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,	-wallHeight/2,			-wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,	-wallHeight/2,			+wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2 + doorSize.y,	-wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2 + doorSize.y,	+wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,	-wallHeight/2 + doorSize.y,	-wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,	-wallHeight/2 + doorSize.y,	+wallThickness/2),
            
            //Bottom right door region
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2,                       +wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2,                       -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2,                       +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2,                       -wallThickness/2),
            
            new Vector3(-wallThickness/2 +stepSize,      -wallHeight/2 + doorSize.y,  +wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,      -wallHeight/2 + doorSize.y,  -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,      -wallHeight/2 + doorSize.y,  +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,      -wallHeight/2 + doorSize.y,  -wallThickness/2),

            //Bottom right segment
            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2,			    +wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2,			    -wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,     -wallHeight/2,				+wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,     -wallHeight/2,				-wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2 + doorSize.y,	    +wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2 + doorSize.y,	    -wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,     -wallHeight/2 + doorSize.y,	    +wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,     -wallHeight/2 + doorSize.y,	    -wallThickness/2),
            
            //Top row
            //Top left door region
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	            -wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,		        +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	            -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,		        +wallThickness/2),
            
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,	                    -wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,		                +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   wallHeight/2,	                    -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   wallHeight/2,		                +wallThickness/2),

            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2 + doorSize.y,			-wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	-wallHeight/2 + doorSize.y,			+wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,		-wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,		+wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	wallHeight/2,	    -wallThickness/2),
            new Vector3(-size.x/2	+wallThickness/2,	wallHeight/2,		+wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,	        -wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,		    +wallThickness/2),
            
            //Top right door region
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	                +wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	                -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	                +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   -wallHeight/2+doorSize.y,	                -wallThickness/2),
            
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,	                    +wallThickness/2),
            new Vector3(-wallThickness/2 +stepSize,   wallHeight/2,		                -wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   wallHeight/2,	                    +wallThickness/2),
            new Vector3( wallThickness/2 +stepSize,   wallHeight/2,		                -wallThickness/2),

            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2 + doorSize.y,			+wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	-wallHeight/2 + doorSize.y,			-wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,		+wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,   -wallHeight/2 + doorSize.y,		-wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	wallHeight/2,	    +wallThickness/2),
            new Vector3(size.x/2	-wallThickness/2,	wallHeight/2,		-wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,   wallHeight/2,	        +wallThickness/2),
            new Vector3(wallThickness/2 +stepSize,   wallHeight/2,		    -wallThickness/2)
       };

        // Holds one entry per vertex, 64 in all, matching the vertices in order. With the example
        // numbers the first vertex gets u = -50 - 4 + 0.5 = -53.5 and v = -wallThickness/2.
        Vector2[] uv = new Vector2[]
        {
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, wallThickness/2),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, wallThickness/2),
            
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(1+doorCenter+xPosWorld + doorHalfMeterX, doorSize.y - (wallHeight/2) + wallThickness/2),
            new Vector2(1+doorCenter+xPosWorld - doorHalfMeterX, doorSize.y - (wallHeight/2) + wallThickness/2),
            
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, wallThickness/2),

            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, doorSize.y - (wallHeight/2) + wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, doorSize.y - (wallHeight/2) + wallThickness/2),
            
            new Vector2(doorCenter-xPosWorldInv+doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv-doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+doorHalfMeterX, wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv-doorHalfMeterX, wallThickness/2),
            
            new Vector2(doorCenter-xPosWorldInv + doorHalfMeterX, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv - doorHalfMeterX, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(1+doorCenter-xPosWorldInv + doorHalfMeterX, doorSize.y - (wallHeight/2) + wallThickness/2),
            new Vector2(1+doorCenter-xPosWorldInv - doorHalfMeterX, doorSize.y - (wallHeight/2) + wallThickness/2),
            
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, -wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, wallThickness/2),

            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, doorSize.y - (wallHeight/2) - wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, doorSize.y - (wallHeight/2) + wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, doorSize.y - (wallHeight/2) + wallThickness/2),
            
            //Top row
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, wallThickness/2),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, wallThickness/2),
            
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter+xPosWorld + doorHalfMeterX, (wallHeight/2) - wallHeight + wallThickness),
            new Vector2(doorCenter+xPosWorld - doorHalfMeterX, (wallHeight/2) - wallHeight + wallThickness),
            
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, -wallThickness/2),
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, wallThickness/2),

            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter+xPosWorld-wallQuarterMeterXExtended, (wallHeight/2) - wallHeight + wallThickness),
            new Vector2(doorCenter-xPosWorldInv+wallQuarterMeterXExtended, (wallHeight/2) - wallHeight + wallThickness),
            
            new Vector2(doorCenter-xPosWorldInv + doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv - doorHalfMeterX, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv + doorHalfMeterX, wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv - doorHalfMeterX, wallThickness/2),
            
            new Vector2(doorCenter-xPosWorldInv + doorHalfMeterX, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter-xPosWorldInv - doorHalfMeterX, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter-xPosWorldInv + doorHalfMeterX, (wallHeight/2) - wallHeight + wallThickness),
            new Vector2(doorCenter-xPosWorldInv - doorHalfMeterX, (wallHeight/2) - wallHeight + wallThickness),
            
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, -wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, -wallThickness/2),
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, wallThickness/2),
            new Vector2(doorCenter-wallQuarterMeterZExtended, wallThickness/2),

            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter-wallQuarterMeterZExtended, (wallHeight/2) - wallHeight),
            new Vector2(doorCenter-xPosWorldInv-wallQuarterMeterZExtended, (wallHeight/2) - wallHeight + wallThickness),
            new Vector2(doorCenter-wallQuarterMeterZExtended, (wallHeight/2) - wallHeight + wallThickness)
        };


        // Four groups of 16 triangles. Each group indexes only its own 16 vertices (0–15, 16–31,
        // 32–47, 48–63) with the same pattern offset by 16, giving 64 triangles and 192 indices.
        int[] triangles = new int[]
        {
            //Bottom row
            0, 1, 2,
            2, 1, 3,
            
            4, 5, 0,
            0, 5, 1,

            2, 3, 6,
            6, 3, 7,
            
            8, 9, 4,
            4, 9, 5,

            10, 11, 8,
            8, 11, 9,

            6, 7, 14,
            14, 7, 15,

            12,13,10,
            10,13,11,
                
            14,15,12,
            12,15,13,

            //Piece that slots inbetween the top and bottom halves
            16,17,18,
            18,17,19,
            
            20,21,16,
            16,21,17,

            18,19,22,
            22,19,23,
            
            24,25,20,
            20,25,21,

            26,27,24,
            24,27,25,

            22,23,30,
            30,23,31,

            28,29,26,
            26,29,27,

            30,31,28,
            28,31,29,

            //Top row
            
            32, 33, 34,
            34, 33, 35,
            
            36, 37, 32,
            32, 37, 33,

            34, 35, 38,
            38, 35, 39,
            
            40, 41, 36,
            36, 41, 37,

            42, 43, 40,
            40, 43, 41,

            38, 39, 46,
            46, 39, 47,

            44,45,42,
            42,45,43,
                
            46,47,44,
            44,47,45,

            //Extra piece for the door region
            48,49,50,
            50,49,51,
            
            52,53,48,
            48,53,49,

            50,51,54,
            54,51,55,
            
            56,57,52,
            52,57,53,

            58,59,56,
            56,59,57,

            54,55,62,
            62,55,63,

            60,61,58,
            58,61,59,

            62,63,60,
            60,63,61,

            
        };

        // Each vertex takes the normal of the side its z lies on. With wallThickness 0 every z is
        // 0, so all get +Z.
        Vector3[] normals = new Vector3[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
            normals[i] = vertices[i].z < 0 ? doorWallNormals[0] : doorWallNormals[4];
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.normals = normals;
        // sharedMesh is replaced outright; Initialize and RegenerateRoom then copy the result into
        // WallInfo.mesh.
        wall.filter.sharedMesh = mesh;
    }

    /// <summary>
    /// A flat double-sided slab: front quad at z=0 and back quad at z=-wallThickness, four vertices
    /// each.
    /// </summary>
    protected void GenerateNoDoorWall(Vector2 size, WallInfo wall)
    {
        Vector3[] vertices = new Vector3[]
        {
            //Front side
            new Vector3(-size.x/2, -wallHeight/2, 0),
            new Vector3(-size.x/2, wallHeight/2, 0),
            new Vector3(size.x/2, -wallHeight/2, 0),
            new Vector3(size.x/2, wallHeight/2, 0),
            
            //Back side
            new Vector3(size.x/2, -wallHeight/2, -wallThickness),
            new Vector3(size.x/2, wallHeight/2, -wallThickness),
            new Vector3(-size.x/2, -wallHeight/2, -wallThickness),
            new Vector3(-size.x/2, wallHeight/2, -wallThickness),
        };
        
        // Unused below.
        float xPosWorld = -(size.x / 2) + doorSize.x / 2;
        
        // doorSize here is the room field, not swapped for E/W walls. Example: size.x 10 and
        // doorSize.x 2 give u from 3 down to 0.5 on the front quad, and v from -t to wallHeight -
        // 2t.
        float doorHalfMeterX = doorSize.x / 4;
        float wallQuarterMeterXExtended = doorHalfMeterX + (((size.x / 2) - (doorSize.x / 2)) / 2);

        // Unused below.
        float wallXEndUV = ((size.x - (doorSize.x)) / 2) / 2;
        
        Vector2[] uv = new Vector2[]
        {
            //Front side (facing the player, SO BACKWARDS)
            new Vector2(doorHalfMeterX+wallQuarterMeterXExtended,    -wallThickness),
            new Vector2(doorHalfMeterX+wallQuarterMeterXExtended,    wallHeight-(wallThickness*2)),
            new Vector2(doorHalfMeterX,      -wallThickness),
            new Vector2(doorHalfMeterX,      wallHeight-(wallThickness*2)),
            
            //Back Side
            new Vector2(doorHalfMeterX, -wallThickness), 
            new Vector2(doorHalfMeterX, wallHeight-(wallThickness*2)),
            new Vector2(wallQuarterMeterXExtended, -wallThickness),
            new Vector2(wallQuarterMeterXExtended, wallHeight-(wallThickness*2)),
        };

        // Two triangles per quad, front then back.
        int[] triangles = new int[]
        {
            0, 1, 2,
            2, 1, 3,
            
            4, 5, 6,
            6, 5, 7,
        };
        
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        // Uses the shared array Initialize filled, so Initialize must have run before any call
        // here.
        mesh.normals = noDoorWallNormals;
        wall.filter.sharedMesh = mesh;
    }

    /// <summary>
    /// Swaps the wall for its broken version and turns off its colliders. brokenWallObject must be
    /// assigned. Unless ignoreHoleHider, the door's first child is shown.
    /// </summary>
    public void ShatterWall(int wallIndex, bool ignoreHoleHider = false)
    {
        // collider1 comes from Initialize, so this needs an initialized room; wallIndex must be
        // 0..3.
        walls[wallIndex].collider1.enabled = false;
        if (walls[wallIndex].collider2)
            walls[wallIndex].collider2.enabled = false;
        // The broken version is shown before the intact wall is hidden.
        walls[wallIndex].brokenWallObject.SetActive(true);
        // Deactivating the wall object also disables any ItemTrigger that AddSpecialContent added
        // to it.
        walls[wallIndex].gameObject.SetActive(false);
        if (!ignoreHoleHider)
        {
            if (walls[wallIndex].wallDoor != null)
                walls[wallIndex].wallDoor.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Destroys every door and empties doors, then rebuilds the wall meshes without door gaps.
    /// </summary>
    public void RegenerateRoom()
    {
        if (!gotGenParameters)
        {
            wallThickness = DungeonGenerator.Instance.wallThickness;
            wallHeight = DungeonGenerator.Instance.wallHeight;
            tileSize = DungeonGenerator.Instance.tileSize;
        }

        // Destroy takes effect at the end of the frame, but the slots are nulled at once by
        // Array.Clear below.
        foreach (var door in doors)
        {
            if(door != null)
                Destroy(door.gameObject);
        }
        Array.Clear(doors, 0, doors.Length);
        for (int i = 0; i < 2; i++)
        {
            float doorPosition = 0;
            // After the clear every slot is null, so each of the four walls takes the
            // GenerateNoDoorWall path.
            bool useDoor = doors[i] != null;
            if(useDoor)
                doorPosition = doorPositions[i];
            
            if (useDoor)
                GenerateDoorWall(size, doorSize, doorPosition, walls[i]);
            else
                GenerateNoDoorWall(size, walls[i]);

            // Wall objects, renderers and colliders are kept; only the meshes and their copies in
            // WallInfo are replaced.
            walls[i].mesh = new Mesh();
            walls[i].mesh.vertices = walls[i].filter.mesh.vertices;
            walls[i].mesh.uv = walls[i].filter.mesh.uv;
            walls[i].mesh.triangles = walls[i].filter.mesh.triangles;
            walls[i].mesh.normals = walls[i].filter.mesh.normals;
        }
        
        //EW walls
        for (int i = 2; i < 4; i++)
        {
            float doorPosition = 0;
            bool useDoor = doors[i] != null;
            if(useDoor)
                doorPosition = doorPositions[i];
            
            // Same size swap as in Initialize, so E/W slabs again span size.y.
            if(useDoor)
                GenerateDoorWall(new Vector2(size.y, size.x), new Vector2(doorSize.y, doorSize.x), doorPosition, walls[i]);
            else
                GenerateNoDoorWall(new Vector2(size.y, size.x), walls[i]);
            
            walls[i].mesh = new Mesh();
            walls[i].mesh.vertices = walls[i].filter.mesh.vertices;
            walls[i].mesh.uv = walls[i].filter.mesh.uv;
            walls[i].mesh.triangles = walls[i].filter.mesh.triangles;
            walls[i].mesh.normals = walls[i].filter.mesh.normals;
        }
    }
}
