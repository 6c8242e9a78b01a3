/*
 * Tests for doors, shattering walls and fake walls. Each test builds its objects inside
 * Engine.Build or loads a registered scene, sets private fields through With, then steps simulated
 * time with Engine.Frames or Engine.Seconds. It checks positions, angles, component flags and
 * ShatteredObject.state. Breakable makes a four-shard ShatteredObject with short linear repair
 * phases, so the delay and both phases can be stepped through second by second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DoorsTests : TestBase
{
    static AnimationCurve Linear() => AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Sets each (field, value) pair on the target through Engine.Set in the order given and
    /// returns the target, so setup chains.
    /// </summary>
    static T With<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) Engine.Set(target, field, value);
        return target;
    }

    static ShatteredObject Breakable(Vector3 position)
    {
        var g = new GameObject("Breakable");
        g.transform.position = position;
        // Four shards form a 2×2 grid: i % 2 gives x and the integer i / 2 gives y, each shifted
        // by -0.5. For i = 3 that is (0.5, 0.5, 0).
        for (int i = 0; i < 4; i++)
        {
            var shard = new GameObject("Shard" + i, typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody));
            shard.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            shard.transform.SetParent(g.transform, false);
            shard.transform.localPosition = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0f);
        }
        // The repair takes a 2 s delay, then two 1 s phases on linear curves, 4 s in all.
        // repair2ZShift 0.5 is the offset the wall-breaker test expects before the last phase.
        return With(g.AddComponent<ShatteredObject>(), ("source", g.AddComponent<AudioSource>()), ("repairDelayTime", 2f),
            ("repairTime1", 1f), ("repairCurve1", Linear()), ("repairTime2", 1f), ("repairCurve2", Linear()), ("repair2ZShift", 0.5f),
            ("explosionForce", 5f), ("upwardsModifier", 1f), ("_explosionRadius", 2f));
    }

    [Fact]
    public void ADoorSwingsOpenAwayFromTheNearPlayerShutsWhenHeLeavesAndStaysShutOnceToggled()
    {
        Transform player = null;
        Door door = null;
        Engine.Build(() =>
        {
            player = new GameObject("Player").transform;
            var dungeon = new GameObject("Dungeon").AddComponent<DungeonGenerator>();
            dungeon.enabled = false;
            With(dungeon, ("player", player), ("obstaclePrefabs", new[] { Engine.Prefab("Obstacle") }));
            var g = new GameObject("Door", typeof(AudioSource));
            var leaf = new GameObject("Leaf", typeof(BoxCollider));
            leaf.transform.SetParent(g.transform, false);
            // obstacleChance 1 with a range of (1, 1) makes every opening spawn an obstacle that
            // lasts exactly 1 s.
            door = With(g.AddComponent<Door>(), ("door", leaf), ("doorCollider", leaf.GetComponent<BoxCollider>()), ("openiningCurve", Linear()),
                ("openTime", 0.5f), ("openDistance", 3f), ("obstacleChance", 1f), ("obstacleTimeMinMax", new Vector2(1f, 1f)),
                ("source", g.GetComponent<AudioSource>()), ("openSound", new AudioClip()), ("closeSound", new AudioClip()));
        });
        // Between rooms along X: the doorway runs along Z
        door.Initialize(new Vector3(10f, 0f, 0f), Vector3.back, Quaternion.identity, new Vector3(0f, 1.5f, 0f));
        // The door stands at the position plus the offset: (10, 0, 0) + (0, 1.5, 0).
        Assert.Equal(new Vector3(10f, 1.5f, 0f), door.transform.position);

        // At x = -10 the player is 20 units away, beyond openDistance 3, so the door must stay
        // shut with its collider on.
        player.position = new Vector3(-10f, 1.5f, 0f);
        Engine.Frames(30);
        Assert.False(door.opening);
        Assert.True(door.doorCollider.enabled);

        // At x = 8 the player is 2 units away, and 0.6 s is just past openTime 0.5, so the leaf
        // must have finished its 90 degree swing.
        player.position = new Vector3(8f, 1.5f, 0f);
        Engine.Seconds(0.6f);
        Assert.True(door.opening);
        Assert.False(door.doorCollider.enabled);
        // DeltaAngle maps the leaf's local yaw into -180..180, so the sign of fromWest records
        // which way it swung.
        float fromWest = Mathf.DeltaAngle(0f, door.door.transform.localEulerAngles.y);
        Assert.Equal(90f, Mathf.Abs(fromWest), 1);
        // An obstacle blocks the doorway for its lifetime
        Assert.Equal(2, door.transform.childCount);
        // At 0.6 + 0.5 = 1.1 s the 1 s obstacle is gone, leaving the leaf as the only child.
        Engine.Seconds(0.5f);
        Assert.Equal(1, door.transform.childCount);

        player.position = new Vector3(-10f, 1.5f, 0f);
        Engine.Seconds(0.6f);
        Assert.False(door.opening);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, door.door.transform.localEulerAngles.y), 1);

        // At x = 12 the player is 2 units away on the other side, so the leaf must swing to the
        // opposite angle.
        player.position = new Vector3(12f, 1.5f, 0f);
        Engine.Seconds(0.6f);
        Assert.Equal(-fromWest, Mathf.DeltaAngle(0f, door.door.transform.localEulerAngles.y), 1);

        // After ToggleDoor the door must shut and stay shut, although the player is still within
        // openDistance.
        door.ToggleDoor();
        Engine.Seconds(0.6f);
        Assert.False(door.doorIsOpen);
        Assert.False(door.opening);
        Assert.True(door.doorCollider.enabled);
    }

    [Fact]
    public void AShatteredDoorExplodesReassemblesAndComesBackWhileItsPiecesGoBackToThePool()
    {
        // The registered Level 1 scene is loaded and run for two frames. xDoors can hold nulls, so
        // the first non-null door is taken.
        Scenes.Register();
        SceneManager.LoadScene("Level 1");
        Engine.Frames(2);
        var dungeon = DungeonGenerator.Instance;
        var door = dungeon.xDoors.Cast<Door>().First(d => d != null);
        // SingleOrDefault throws if two copies of dungeon.shatteredDoor exist, so every call also
        // checks that only one was made.
        ShatteredObject Shattered() => Object.FindObjectsOfType<ShatteredObject>().SingleOrDefault(s => s.prefab == dungeon.shatteredDoor);
        int Hiders() => Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("HoleHider"));

        door.Shatter(1f);
        var shattered = Shattered();
        // rest records the assembled shard positions before any frame runs.
        var rest = shattered.Shards.Select(s => s.position).ToArray();
        Assert.True(door.destroyed);
        Assert.False(door.door.activeSelf);
        Assert.False(door.doorCollider.enabled);
        Assert.Equal(door.transform.position, shattered.transform.position);
        Assert.Equal(1, Hiders());
        // Shattering a door that is already destroyed must reuse the same shattered object.
        door.Shatter(-1f);
        Assert.Same(shattered, Shattered());

        float total = shattered.repairDelayTime + shattered.repairTime1 + shattered.repairTime2;
        Engine.Seconds(shattered.repairDelayTime);
        // Blown away from behind, toward zSign
        Assert.All(shattered.Shards, s => Assert.True(Vector3.Dot(s.position - door.transform.position, shattered.transform.forward) > 0.1f));

        // Running 0.1 s past total completes the repair. The door is back, the copy is
        // deactivated, the shards are at rest and no HoleHider is left.
        Engine.Seconds(total - shattered.repairDelayTime + 0.1f);
        Assert.False(door.destroyed);
        Assert.True(door.door.activeSelf);
        Assert.False(shattered.gameObject.activeSelf);
        Assert.Equal(rest, shattered.Shards.Select(s => s.position).ToArray());
        Assert.Equal(0, Hiders());

        // Shattering again after the repair takes the same pooled object, not a new one.
        door.Shatter(-1f);
        Assert.Same(shattered, Shattered());
    }

    [Fact]
    public void AWallBreakerBlowsItsWallAwayFromTheExplosionOntoTheFloorAndTheWallReassemblesInPlace()
    {
        ShatteredObject wall = null;
        WallBreaker breaker = null;
        Engine.Build(() =>
        {
            wall = With(Breakable(new Vector3(0f, 1f, 5f)), ("_explosionRadius", 4f));
            // Behind the wall and off to its left
            breaker = With(new GameObject("Breaker").AddComponent<WallBreaker>(), ("_zSing", 1f), ("_explosionPosition", new Vector3(-1f, 0f, -1f)));
            breaker.transform.position = new Vector3(0f, 1f, 5f);
            With(breaker, ("_target", wall));
        });
        var rest = wall.Shards.Select(s => s.position).ToArray();

        breaker.Trigger();
        Assert.Equal(ShatteredObject.State.explosion, wall.state);
        // After the 2 s delay every shard must have moved toward +z and +x and lie at y 0.5.
        Engine.Seconds(2f);
        Assert.All(wall.Shards.Select((s, i) => s.position - rest[i]), d => Assert.True(d.z > 0.1f && d.x > 0.1f));
        Assert.All(wall.Shards, s => Assert.Equal(0.5f, s.position.y, 3));

        // At 2 + 1.05 s, just past the delay plus repairTime1, the shards must sit at rest + (0,
        // 0, 0.5), within 0.05. The 0.5 is repair2ZShift along _zSing 1.
        Engine.Seconds(1.05f);
        // Gathered in front of the wall, shifted along zSign, before sliding back in
        Assert.Equal(ShatteredObject.State.repair2, wall.state);
        Assert.All(wall.Shards.Select((s, i) => Vector3.Distance(s.position, rest[i] + Vector3.forward * 0.5f)), d => Assert.True(d < 0.05f));
        // One more second completes repairTime2: the state is idle and every shard is back exactly
        // at rest.
        Engine.Seconds(1f);
        Assert.Equal(ShatteredObject.State.idle, wall.state);
        Assert.True(wall.gameObject.activeSelf);
        Assert.Equal(rest, wall.Shards.Select(s => s.position));
    }

    [Fact]
    public void AnActivatedFakeWallStaysHiddenForItsDelayLetsThingsThroughAndTweensItsColour()
    {
        ShatteredObject wall = null;
        Engine.Build(() => wall = Breakable(Vector3.zero));
        var shard = wall.Shards[0];

        // With Activate(0f, 0.5f) the renderer must stay off until past 0.5 s, checked at 0.6 s.
        // DisableCollision turns the colliders off.
        wall.Activate(0f, 0.5f);
        wall.DisableCollision();
        Assert.False(shard.GetComponent<Renderer>().enabled);
        Assert.False(shard.GetComponent<Collider>().enabled);
        Engine.Seconds(0.6f);
        Assert.True(shard.GetComponent<Renderer>().enabled);

        wall.Color = Color.red;
        // The tween runs 0.6 s from red to white. Halfway, at 0.3 s, green has risen from 0 to
        // 0.5, and by 0.7 s the colour is exactly white.
        wall.TweenColor(Color.white, 0.6f);
        Engine.Seconds(0.3f);
        Assert.Equal(0.5f, wall.Color.g, 1);
        Engine.Seconds(0.4f);
        Assert.Equal(Color.white, wall.Color);
    }
}
