/*
 * Builds the dungeon for a level. It lays out a Width by Depth grid of trigger rooms, each with a
 * floor quad, a teleport point and a lamp. It then adds a DungeonGenerator to the root, giving it
 * the generation settings, the item and weapon lists and the prefabs it uses. Level calls it only
 * after the player and chaser exist, because both go into the generator's fields. Door, Item and
 * Quad make the door prefab, the item prefabs and each room's floor mesh.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// All rooms are made before the generator is added, so they already sit under the Dungeon root
    /// when its fields are set.
    /// </summary>
    static void Dungeon(Transform player, Chaser chaser)
    {
        // The root's AudioSource is the one handed to the generator as audioSource at the end.
        var g = Make("Dungeon", null, typeof(AudioSource));
        for (int y = 0; y < Depth; y++)
            for (int x = 0; x < Width; x++)
            {
                var room = Make($"Room_{x}_{y}", g.transform, typeof(MeshRenderer), typeof(MeshFilter), typeof(BoxCollider));
                // Grid y becomes world z, so Room_1_2 sits at (20, 0, 40), and room centres run
                // from 0 to 60 on each axis.
                room.transform.position = new Vector3(x * RoomSize, 0f, y * RoomSize);
                // Each room gets a new mesh from Quad, every one a 20 by 20 square centred on the
                // room.
                room.GetComponent<MeshFilter>().sharedMesh = Quad(RoomSize);
                room.GetComponent<BoxCollider>().isTrigger = true;
                var point = Make($"Teleport_{x}_{y}", room.transform);
                // RoomSize / 2 - 1 = 9 puts the teleport point one unit inside the room's east
                // edge, on its centre line.
                point.transform.localPosition = new Vector3(RoomSize / 2f - 1f, 0f, 0f);
                // Stalker alternates like a checkerboard, true where x + y is even: Room_0_0 and
                // Room_1_1 have it and Room_1_0 does not. doors starts as four empty slots.
                Add<Room>(room, ("size", new Vector2(RoomSize, RoomSize)), ("doorSize", new Vector2(2f, 2.5f)), ("doors", new Door[4]),
                    ("coords", new Vector2Int(x, y)), ("Teleports", new[] { new Room.Teleport { Stalker = (x + y) % 2 == 0, Point = point.transform } }));
                Lamp(room.transform, new Vector2Int(x, y));
            }

        // Chance ranges come in consecutive slices: i * 15 gives the skull 0 to 15 and the candle
        // 15 to 30, then the key takes 75 to 100. index follows list order, so the key's is
        // names.Length, which is 2.
        var items = new List<DungeonGenerator.ItemInstanceData>();
        string[] names = { "Skull", "Candle" };
        for (int i = 0; i < names.Length; i++)
            items.Add(new DungeonGenerator.ItemInstanceData { item = Item<CollectableItem>(names[i], i * 15f, i * 15f + 15f), index = i });
        items.Add(new DungeonGenerator.ItemInstanceData { item = Item<KeyItem>("Key", 75f, 100f), index = names.Length });

        // startingRoom (0, 0) is the room at the world origin, where Player places the player, and
        // puzzleRoomsCount 8 is half of the 16 rooms. The weapon ranges meet at 50: the knife
        // takes 0 to 50 and the pistol 50 to 100.
        Add<DungeonGenerator>(g, ("dungeonSize", new Vector2Int(Width, Depth)), ("puzzleRoomsCount", 8), ("startingRoom", Vector2Int.zero),
            ("initialDoorChance", 0.8f), ("doorSize", new Vector2(2f, 2.5f)), ("wallThickness", 0.2f), ("wallHeight", WallHeight), ("tileSize", 1f),
            ("wallGraffityChance", 0.2f), ("timeBetweenChangesMinMax", new Vector2(30f, 60f)), ("changedDoorsMinMax", new Vector2Int(1, 3)),
            ("changedRoomsMinMax", new Vector2Int(1, 3)), ("timeBetweenShowingPuzzleIndicators", new Vector2(10f, 20f)), ("puzzleIndicatorChance", 0.25f),
            ("player", player), ("chaser", chaser), ("_itemInstances", items),
            ("_weaponsDatabase", new[] { Item<WeaponItem>("Knife", 0f, 50f, ("_type", global::Player.weaponType.Melee)), Item<WeaponItem>("Pistol", 50f, 100f, ("_type", global::Player.weaponType.Gun), ("_ammo", 12)) }),
            ("ceilingMaterial", Mat("Ceiling")), ("roomAdditionalPrefab", Prefab("PuzzleIndicatorHolder")), ("doorPrefab", Door()),
            ("wallGraffities", new[] { Prefab("Graffiti", typeof(MeshRenderer)) }), ("obstaclePrefabs", new[] { Prefab("Obstacle", typeof(MeshRenderer), typeof(BoxCollider)) }),
            ("puzzleNearbyIndicator", new[] { Prefab("PuzzleIndicator", typeof(MeshRenderer)) }), ("shatteredDoor", Shattered("ShatteredDoor", 4)),
            ("shatteredWall", Shattered("ShatteredWall", 6)), ("holeHiderObject", Prefab("HoleHider", typeof(MeshRenderer))),
            ("dungeonChangeSound", Clip("DungeonChange")), ("audioSource", g.GetComponent<AudioSource>()));
    }

    /// <summary>
    /// Builds the door prefab from a hidden hole hider, a leaf and a frame listed under
    /// hideObjectsWhenExploded. The leaf is scaled 2 by 2.5 by 0.1, matching the door size given to
    /// rooms and the generator. Its own BoxCollider becomes doorCollider, and doorHeightMinMax runs
    /// from 0 up to the same 2.5.
    /// </summary>
    static Door Door()
    {
        var g = Prefab("Door");
        Make("DoorHoleHider", g.transform, typeof(MeshRenderer)).SetActive(false);
        var leaf = Make("DoorLeaf", g.transform, typeof(MeshRenderer), typeof(BoxCollider));
        leaf.transform.localScale = new Vector3(2f, 2.5f, 0.1f);
        var frame = Make("DoorFrame", g.transform, typeof(MeshRenderer));
        return Add<Door>(g, ("door", leaf), ("hideObjectsWhenExploded", new[] { frame }), ("doorCollider", leaf.GetComponent<BoxCollider>()),
            ("openiningCurve", Curve()), ("openTime", 0.5f), ("obstacleChance", 0.1f), ("obstacleTimeMinMax", new Vector2(5f, 10f)),
            ("source", g.AddComponent<AudioSource>()), ("pitchMinMax", new Vector2(0.9f, 1.1f)), ("openSound", Clip("DoorOpen")), ("closeSound", Clip("DoorClose")),
            ("exists", true), ("doorHeightMinMax", new Vector2(0f, 2.5f)), ("openDistance", 3f));
    }

    /// <summary>
    /// Makes a trigger prefab with a model child raised one unit and adds T with hover, spin, sound
    /// and the given chance range. The caller's extra fields are applied after these, so WeaponItem
    /// gets its _type and _ammo on top of the shared settings.
    /// </summary>
    static T Item<T>(string name, float minChance, float maxChance, params (string, object)[] fields) where T : CollectableItem
    {
        var g = Prefab(name);
        g.AddComponent<BoxCollider>().isTrigger = true;
        var pivot = Make(name + "Model", g.transform, typeof(MeshRenderer));
        pivot.transform.localPosition = Vector3.up;
        var item = Add<T>(g, ("_pivot", pivot.transform), ("_hoverSpeed", 2f), ("_hoverMagnitude", 0.06f), ("_rotationSpeed", 90f),
            ("_collectAudio", Clip("Collect")), ("minChance", minChance), ("maxChance", maxChance));
        return Set(item, fields);
    }

    /// <summary>
    /// Builds a flat size by size square centred on its origin in the XZ plane, so size 20 puts the
    /// corners at x and z of -10 and 10. Triangles (0, 1, 2) and (2, 1, 3) run clockwise seen from
    /// above, which Unity treats as front-facing, matching the upward normals. The UVs map the
    /// corners onto the unit square.
    /// </summary>
    static Mesh Quad(float size)
    {
        float h = size / 2f;
        var m = new Mesh { name = "Floor" };
        m.vertices = new[] { new Vector3(-h, 0f, -h), new Vector3(-h, 0f, h), new Vector3(h, 0f, -h), new Vector3(h, 0f, h) };
        m.triangles = new[] { 0, 1, 2, 2, 1, 3 };
        m.uv = new[] { Vector2.zero, Vector2.up, Vector2.right, Vector2.one };
        m.normals = Enumerable.Repeat(Vector3.up, 4).ToArray();
        return m;
    }
}
