/*
 * Builds a small dungeon scene in code and checks the DungeonGenerator against it: generation,
 * entering rooms, and the timed shifting of rooms. Each test first calls Level, which creates the
 * managers, the player, the chaser, nine rooms and the door, item and prop prefabs, then writes
 * the generator's settings by field name through Engine.Set. Nothing is generated until the test
 * advances the engine with Engine.Frame or Engine.Seconds. Between Level and that first frame, a
 * test can still change generator fields such as items or materials.
 */
using System.Collections.Generic;
using System.Linq;
using CyviRa.Tools;
using CyviRa.Utilities;
using UnityEngine;
using Xunit;

public class DungeonTests : TestBase
{
    /// <summary>
    /// Room side length. It sets both the spacing of room positions and each Room's size, so room
    /// (x, y) stands at (20x, 0, 20y).
    /// </summary>
    const float Size = 20f;
    DungeonGenerator gen;
    Collider player;

    /// <summary>
    /// Passing false to SetParent keeps the child's local pose, so a new child sits at its parent's
    /// origin.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    // A 3x3 dungeon of 20-unit rooms, started at (0,0): only room (2,2) is 50 units away.
    void Level(float puzzleChance, int puzzleRooms = 0)
    {
        // The fields gen and player are assigned inside this callback and stay unset until Level
        // has run.
        Engine.Build(() =>
        {
            Make("Managers").AddComponent<UpdateManager>();
            Make("GameManager").AddComponent<GameManager>().enabled = false;
            var p = Make("Player");
            p.tag = "Player";
            player = p.AddComponent<CapsuleCollider>();
            var chaser = Make("Chaser").AddComponent<Chaser>();
            chaser.enabled = false;
            var g = Make("Dungeon");
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 3; x++)
                {
                    var room = Make($"Room_{x}_{y}", g.transform);
                    room.transform.position = new Vector3(x * Size, 0, y * Size);
                    room.AddComponent<MeshRenderer>();
                    room.AddComponent<MeshFilter>();
                    room.AddComponent<BoxCollider>().isTrigger = true;
                    // Engine.Set writes a field by its name, so each string must match a field of
                    // the component exactly.
                    Engine.Set(room.AddComponent<Room>(), "size", new Vector2(Size, Size));
                }
            var doorPrefab = Engine.Prefab("Door");
            // The door prefab's moving leaf is a child with its own collider. The Door gets the
            // leaf, that collider and an audio source on the prefab root.
            var leaf = Make("Leaf", doorPrefab.transform);
            var door = doorPrefab.AddComponent<Door>();
            Engine.Set(door, "door", leaf);
            Engine.Set(door, "doorCollider", leaf.AddComponent<BoxCollider>());
            Engine.Set(door, "source", doorPrefab.AddComponent<AudioSource>());
            var itemPrefab = Engine.Prefab("Item");
            var item = itemPrefab.AddComponent<CollectableItem>();
            Engine.Set(item, "_pivot", Make("Model", itemPrefab.transform).transform);
            Engine.Set(item, "maxChance", 100f);
            // Nine item instances, indices 0 to 8, one per room of the 3x3 grid, all pointing at
            // the same CollectableItem prefab.
            var items = Enumerable.Range(0, 9).Select(i => new DungeonGenerator.ItemInstanceData { item = item, index = i }).ToList();
            var placed = Engine.Prefab("Props").AddComponent<PlacedProps>();
            var prop = new PlacedProps.PropData();
            Engine.Set(prop, "_prefab", Engine.Prefab("Chair"));
            var table = new PlacedProps.PropData();
            Engine.Set(table, "_prefab", Engine.Prefab("Table"));
            Engine.Set(placed, "_props", new[] { prop, table });
            // Engine.Set returns the object it wrote to, so the nested calls build one
            // AdvanceRange running from 1 to 3 props per handler.
            Engine.Set(placed, "_maxProps", Engine.Set(Engine.Set(new AdvanceRange(), "_minRange", 1f), "_maxRange", 3f));
            var props = Make("PropsManager").AddComponent<PropsManager>();
            Engine.Set(props, "_propSpawnChance", 100f);
            Engine.Set(props, "_propDatabase", new PropHandler[] { placed });
            gen = g.AddComponent<DungeonGenerator>();
            // Each pair is written to the generator in turn. The first test expects a door in
            // every shared wall with initialDoorChance 1. A timeBetweenChangesMinMax of (1, 1)
            // fixes exactly one second between dungeon changes, which the shifting test counts on.
            foreach (var (field, value) in new (string, object)[] {
                ("dungeonSize", new Vector2Int(3, 3)), ("initialDoorChance", 1f), ("doorSize", new Vector2(2f, 2.5f)),
                ("wallThickness", 0.2f), ("wallHeight", 3f), ("tileSize", 1f), ("puzzleIndicatorChance", puzzleChance),
                ("puzzleRoomsCount", puzzleRooms), ("timeBetweenChangesMinMax", new Vector2(1f, 1f)), ("changedDoorsMinMax", new Vector2Int(1, 3)),
                ("changedRoomsMinMax", new Vector2Int(1, 3)), ("player", p.transform), ("chaser", chaser), ("_itemInstances", items),
                ("roomAdditionalPrefab", Engine.Prefab("Holder")), ("puzzleNearbyIndicator", new[] { Engine.Prefab("Indicator") }),
                ("doorPrefab", door), ("shatteredDoor", Engine.Prefab("Shattered").AddComponent<ShatteredObject>()),
                ("shatteredWall", Engine.Prefab("ShatteredWall").AddComponent<ShatteredObject>()), ("audioSource", g.AddComponent<AudioSource>()) })
                Engine.Set(gen, field, value);
        });
    }

    [Fact]
    public void GenerationJoinsEveryNeighbourThroughADoorInTheWallTheyShare()
    {
        Level(0f);
        var picked = new List<int>();
        gen.OnItemPicked += (collected, total) => picked.Add(collected);
        // The item granted up front is never a key.
        var key = Engine.Prefab("Key").AddComponent<KeyItem>();
        Engine.Set(key, "_pivot", key.transform);
        Engine.Set(key, "maxChance", 100f);
        // Only the first eight instances become keys and instance 8 keeps the plain item, so the
        // assertion below checks that generation leaves all eight keys in place.
        for (int i = 0; i < 8; i++) gen._itemInstances[i].item = key;
        // A distinct ceiling material, compared later once item content is removed from the middle
        // room.
        gen.ceilingMaterial = new Material(Shader.Find("Ceiling"));
        Engine.Frame();
        Assert.Equal(8, gen._itemInstances.Count(d => d.item.isKey));
        // The key placed in the first room is the instance marked.
        Assert.All(gen._itemInstances, d => Assert.Equal(d.room != null, d.collected));
        var wallMat = GameManager.Instance.GetLevelMaterial(GraphicSettings.materialPairType.Wall);

        // Directions are ordered up, down, right, left, so i ^ 1 is the opposite side: 0 and 1
        // swap, 2 and 3 swap. The door a room sees through side 0 (up) is the same door the room
        // above sees through side 1 (down).
        var step = new[] { Vector2Int.up, Vector2Int.down, Vector2Int.right, Vector2Int.left };
        foreach (var room in gen.dungeon)
            for (int i = 0; i < 4; i++)
            {
                var at = room.coords + step[i];
                // Edge walls of the 3x3 grid have no neighbour. There, isCorner must be true and
                // no door may exist.
                bool inside = at.x >= 0 && at.x < 3 && at.y >= 0 && at.y < 3;
                var exit = room.FindExitPosition(i);
                var wall = room.walls[i].filter.sharedMesh;
                // Exit positions lie on the floor plane, so the wall's position is flattened to y
                // = 0 before comparing, for walls with and without doors alike.
                Assert.Equal(exit, Vector3.Scale(room.walls[i].gameObject.transform.position, new Vector3(1, 0, 1)));
                Assert.Equal(wall.vertices.Length, wall.normals.Length);
                Assert.Equal(new[] { wallMat }, room.walls[i].renderer.sharedMaterials);
                Assert.Equal(!inside, room.Exits[i].isCorner);
                if (!inside)
                {
                    Assert.Null(room.doors[i]);
                    continue;
                }
                var door = room.doors[i];
                Assert.Same(gen.dungeon[at.x, at.y], room.Exits[i].neighbour);
                Assert.Same(door, gen.dungeon[at.x, at.y].doors[i ^ 1]);
                Assert.Same(door, room.FindConnectingDoor(gen.dungeon[at.x, at.y]));
                Assert.Equal(exit, Vector3.Scale(door.transform.position, new Vector3(1, 0, 1)));
                // A wall with a door gap carries 64 vertices. After the middle room's content is
                // removed and the room is regenerated, its walls carry 8.
                Assert.Equal(64, wall.vertices.Length);
                // The door may face either way along the wall's axis, so the absolute dot product
                // of the two forwards is compared with 1, to three decimals.
                Assert.Equal(1f, Mathf.Abs(Vector3.Dot(door.transform.forward, room.walls[i].gameObject.transform.forward)), 3);
            }

        Assert.Same(gen.dungeon[0, 0], gen.currentRoom);
        Assert.True(gen.currentRoom.Visualized && gen.currentRoom.isFinished);
        Assert.NotEmpty(picked);
        // From (0,0), room (2,1) is about 44.7 units away (the square root of 40² + 20²) and (2,2)
        // about 56.6. That makes (2,2) the only room far enough for the chaser to start in.
        Assert.Same(gen.dungeon[2, 2], gen.chaser.currentRoom);

        // Item content stands on any wall, doorless or not; taking it away retextures the ceiling.
        foreach (var room in gen.dungeon) room.AddSpecialContent(Room.RoomContents.Item);
        // One ItemTrigger per room shows that item content is placed in every room, including
        // corner rooms with doorless walls.
        Assert.Equal(9, Object.FindObjectsOfType<ItemTrigger>().Length);
        var mid = gen.dungeon[1, 1];
        var ceiling = mid.GetComponentsInChildren<MeshRenderer>().Single(r => r.name == "Ceiling");
        mid.RemoveSpecialContent();
        Assert.NotSame(gen.ceilingMaterial, ceiling.sharedMaterial);
        mid.RegenerateRoom();
        Assert.All(mid.walls, w => Assert.Equal(8, w.filter.sharedMesh.vertices.Length));
        Assert.Empty(Engine.Exceptions);

        // A released shattered object is handed out again by the next request for the same prefab.
        var shattered = gen.GetShatteredObjectFromPool(gen.shatteredDoor);
        gen.ReleaseShatteredObjectToPool(shattered);
        Assert.Same(shattered, gen.GetShatteredObjectFromPool(gen.shatteredDoor));
    }

    [Fact]
    public void EnteringARoomShowsItWithItsPropsAndHidesTheRoomLeft()
    {
        // Puzzle indicator chance 1, so the starting room is expected to show its indicator.
        Level(1f);
        Engine.Frame();
        var start = gen.currentRoom;
        var next = gen.dungeon[0, 1];
        var seen = new List<(Room, bool)>();
        // Subscribed after the first frame, so only events from the move below are recorded, in
        // order: the room left, then the room entered.
        gen.OnRoomVisualized += (room, visualized) => seen.Add((room, visualized));
        var indicator = (GameObject)Engine.Get(start, "puzzleIndicator");
        Assert.True(start.hasPuzzle && indicator.activeSelf);

        // A trigger entered by a collider other than the player's must not change the current
        // room.
        next.gameObject.SendMessage("OnTriggerEnter", next.GetComponent<Collider>());
        Assert.Same(start, gen.currentRoom);

        next.gameObject.SendMessage("OnTriggerEnter", player);
        Engine.Frame();
        Assert.Same(next, gen.currentRoom);
        Assert.Equal(new[] { (start, false), (next, true) }, seen);
        Assert.True(next.Visualized && next.isFinished);
        Assert.False(start.Visualized || indicator.activeSelf);
        // One prop handler per room shown so far: the start room and the room entered.
        Assert.Equal(2, Object.FindObjectsOfType<PlacedProps>().Length);

        // Entering the current room again must add no handler, so the count stays at 2.
        next.gameObject.SendMessage("OnTriggerEnter", player);
        Engine.Frame();
        Assert.Equal(2, Object.FindObjectsOfType<PlacedProps>().Length);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Table(Clone)");
        // Under a moved parent the handler still turns its props away from itself.
        var handler = Object.FindObjectsOfType<PlacedProps>().Single(h => h.transform.position == next.Position);
        var holder = Make("Holder");
        holder.transform.position = new Vector3(5, 0, 5);
        // Keeping the world pose while the parent sits at (5, 0, 5) makes the handler's local and
        // world positions differ, and Spawn must cope with that.
        handler.transform.SetParent(holder.transform, true);
        handler.Spawn(next);
        foreach (Transform prop in handler.transform)
            Assert.Equal(1f, Vector3.Dot(prop.forward, (prop.position - next.Position).normalized), 3);

        // Shown with impaired visibility, the room shows the item it holds.
        start.VisualizeRoom(true);
        Assert.True(start.GetComponentInChildren<CollectableItem>().model.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDungeonKeepsShiftingOnlyWhilePuzzleRoomsRemain()
    {
        // No indicators and ten puzzle rooms left, so shifting keeps running.
        Level(0f, puzzleRooms: 10);
        var changed = new List<Room>();
        int changes = 0;
        gen.OnRoomsChanged += rooms =>
        {
            changes++;
            changed.AddRange(rooms);
        };
        // With one second between changes, 3.5 seconds yield changes at 1, 2 and 3 seconds, which
        // makes three events.
        Engine.Seconds(3.5f);

        Assert.Equal(3, changes);
        Assert.NotEmpty(changed);
        // The room the player is in, (0,0), is never among the changed rooms.
        Assert.DoesNotContain(gen.dungeon[0, 0], changed);
        Assert.False(gen.ChanginRoom);
        Assert.Empty(Engine.Exceptions);

        // With no puzzle rooms left, three more seconds bring no further change.
        gen.puzzleRoomsCount = 0;
        Engine.Seconds(3f);
        Assert.Equal(3, changes);
    }
}
