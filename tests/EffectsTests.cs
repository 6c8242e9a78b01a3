/*
 * Exercises small scene components one by one: a peeping eye, a looping path, screen shake, a
 * ragdoll, several door types, the physics simulator, camera captures and wall mesh generators.
 * Each component is added to a fresh object and has its private fields written by name through
 * Add. This is usually done while the object is inactive, so the values are in place before it
 * wakes. Time advances only through Engine.Frame and Engine.Seconds. Every assertion reads
 * positions, private fields or written files after a known span of time.
 */
using System.IO;
using System.Linq;
using CyviRa.Tools;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using Lid = PeepingEye.TimedPattern.LidAction;

public class EffectsTests : TestBase
{
    /// <summary>
    /// Fields are written in the given order after AddComponent. A name may be a dotted path into a
    /// nested field, as with "_delay._minRange".
    /// </summary>
    static T Add<T>(GameObject g, params (string, object)[] fields) where T : Component
    {
        var c = g.AddComponent<T>();
        foreach (var (f, v) in fields) Engine.Set(c, f, v);
        return c;
    }

    /// <summary>
    /// The order is y before x, so Child(name, parent, 0, 4) puts the child 4 units along local x.
    /// Positions are local to the parent.
    /// </summary>
    static Transform Child(string name, Component parent, float y = 0, float x = 0)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent.transform, false);
        t.localPosition = new Vector3(x, y, 0);
        return t;
    }

    static PeepingEye.TimedPattern[] Lids(Lid lid) => new[] { Engine.Set(new PeepingEye.TimedPattern(), "_action", lid) };

    /// <summary>
    /// The door object stands at y 10 with panel A at its origin, so panel A rests at 10; a second
    /// panel B sits 6 higher, at 16. The door's own object serves as audioChild, so the played clip
    /// shows on the AudioSource that State reads.
    /// </summary>
    static Component Door<T>(bool two = false) where T : Component
    {
        var g = new GameObject(typeof(T).Name, typeof(AudioSource));
        g.transform.position = Vector3.up * 10;
        var door = Add<T>(g, ("doorChild", Child("A", g.transform)), ("audioChild", g), ("openSound", new AudioClip { name = "Open" }),
            ("closeSound", new AudioClip { name = "Close" }));
        if (two) Engine.Set(door, "doorChild2", Child("B", g.transform, 6));
        return door;
    }

    // Panel heights (0: no second panel) and the source's clip
    static (float, float, string) State(Component d) => (d.transform.GetChild(0).position.y,
        d.transform.childCount > 1 ? d.transform.GetChild(1).position.y : 0, d.GetComponent<AudioSource>().clip?.name);

    [Fact]
    public void PeepingEyeLidFollowsPatternsAndOpenEyeStepsThroughTargets()
    {
        new GameObject("Managers", typeof(UpdateManager));
        var g = new GameObject("Peep");
        // Kept inactive while fields are set. Unity defers Awake and OnEnable on an inactive
        // object until it is activated, so both see the configured values.
        g.SetActive(false);
        g.transform.localScale = Vector3.one * 2;
        var eye = Child("Eye", g.transform);
        eye.localScale = Vector3.one * .5f;
        // The lid object and the eye are the same transform. Both delays have equal minimum and
        // maximum, so the pattern wait is exactly 1 s and each eye move waits exactly 0.5 s.
        var peep = Add<PeepingEye>(g, ("_eye", eye), ("_lidObject", eye), ("_lidSpeed", 3f), ("_eyeSpeed", 10f), ("_patterns", Lids(Lid.Close)),
            ("_eyeTargets", new[] { Vector3.right * .3f, Vector3.left * .3f }), ("_delay._minRange", 1f), ("_delay._maxRange", 1f),
            ("_eyeMovementDelay._minRange", .5f), ("_eyeMovementDelay._maxRange", .5f));
        g.SetActive(true);
        // Closed: the hold waits for full scale; the eye stays put
        Engine.Seconds(.5f);
        // Half a second in, the lid is closing, the wait timer still holds the full 1 s delay, and
        // the eye has not moved from x 0.
        Equal((true, 1f, 0f), ((bool)Engine.Get(peep, "_close"), (float)Engine.Get(peep, "_waitTimer"), eye.localPosition.x));
        Engine.Set(peep, "_patterns", Lids(Lid.Open));
        // Each row gives the seconds to wait, the expected target index, and the eye's x rounded
        // to one decimal. That x belongs to the other target: at each check the eye has reached
        // the earlier target while the next one is already chosen.
        foreach (var (seconds, target, x) in new[] { (1.5f, 1, .3f), (1f, 0, -.3f) })
        {
            Engine.Seconds(seconds);
            Equal((false, target, x), ((bool)Engine.Get(peep, "_close"), (int)Engine.Get(peep, "_chosenEyeTarget"), Mathf.Round(eye.localPosition.x * 10) / 10));
        }
        // Open, the eye grows to the holder's scale (2); once there and the wait is over, a new pattern starts
        Engine.Set(peep, "_patterns", Lids(Lid.Close));
        Engine.Seconds(1f);
        True((bool)Engine.Get(peep, "_close"));
    }

    [Fact]
    public void PathLoopsShakeEndsAtOriginRagdollTakesTheHit()
    {
        var g = new GameObject("Camera");
        // Inactive while the path and shake fields are set, for the same wake-up reason as the
        // eye.
        g.SetActive(false);
        var dot = Child("Dot", g.transform);
        var box = Child("Box", g.transform, 1.5f);
        // The dot runs from the holder's origin to End at x 4, at 2 units per second.
        var path = Add<LoopPath>(g, ("_speed", 2f), ("_target", dot), ("_start", g.transform), ("_end", Child("End", g.transform, 0, 4)));
        var shake = Add<ScreenShake>(g, ("_container", box));
        g.SetActive(true);
        shake.Shake(.5f, .01f);
        Engine.Seconds(2.5f);
        // 2.5 s at speed 2 covers 5 units. The path loops after 4, which leaves the dot at x 1.
        Equal(1f, dot.position.x, 2);
        path.enabled = false;
        path.enabled = true;
        // Toggling the component restarts the path. One frame then moves the dot 2/60, which
        // assumes a frame of 1/60 s.
        Engine.Frame();
        Equal(2f / 60, dot.position.x, 3);
        var home = (Vector3.up * 1.5f, Quaternion.identity);
        Equal(home, (box.localPosition, box.localRotation));
        shake.Shake(1f, .01f);
        Engine.Frame();
        // Shaking by the negated current intensity brings the intensity to zero, and the box must
        // be back at its home pose at once.
        shake.Shake(-shake.shakeIntensity, .01f);
        Equal(home, (box.localPosition, box.localRotation));

        var doll = new GameObject("Ragdoll");
        doll.SetActive(false);
        // The hips start at local y 1. Restart must put them back there after they are moved to y
        // 3.
        var hips = Child("Hips", doll.transform, 1).gameObject.AddComponent<Rigidbody>();
        var ragdoll = doll.AddComponent<Ragdoll>();
        // Activation turns the ragdoll object on, makes the hips dynamic and gives them a
        // velocity.
        ragdoll.Activate(Vector3.up, 100f);
        Equal((true, false, true), (doll.activeSelf, hips.isKinematic, hips.velocity != Vector3.zero));
        hips.transform.position = Vector3.up * 3;
        ragdoll.Restart();
        Equal((false, true, Vector3.up), (doll.activeSelf, hips.isKinematic, hips.transform.position));
    }

    [Fact]
    public void DoorsMovePanelsPlaySoundsAndSwingAwayFromInteractor()
    {
        // The auto doors open from their triggers, and the panel doors are toggled by message. The
        // second entry of each list has a second panel.
        Component[] auto = { Door<AutoDoor>(), Door<DoubleAutoDoor>(true) }, panel = { Door<BasicDoor>(), Door<DoubleDoor>(true), Door<TrapDoor>() };
        // The double door's panels split as its toggle moves them
        foreach (var (message, who, a, a2, b, clip) in new[] { ("OnTriggerEnter", "Stranger", 10f, 10f, 16f, null),
            ("OnTriggerEnter", "LocalPlayer", 13f, 7f, 13f, "Open"), ("OnTriggerExit", "LocalPlayer", 10f, 10f, 16f, "Close") })
        {
            foreach (var door in auto) door.SendMessage(message, new GameObject(who).AddComponent<BoxCollider>());
            Engine.Frame();
            Equal(new[] { (a, 0f, clip), (a2, b, clip) }, auto.Select(State));
        }
        // Toggled with nobody in their triggers, the auto doors stay open
        foreach (var (basic, a, b, clip) in new[] { ("doorOpenF", 7f, 13f, "Open"), ("doorClose", 10f, 16f, "Close") })
        {
            // Zip pairs each door with its message: the BasicDoor gets doorOpenF and then
            // doorClose, and every other door gets doorOpenClose. After the first round all first
            // panels are at 7 with Open; after the second they are back at 10 with Close.
            foreach (var (door, method) in panel.Concat(auto).Zip(new[] { basic, "doorOpenClose", "doorOpenClose", "doorOpenClose", "doorOpenClose" })) door.SendMessage(method);
            Engine.Frame();
            Equal(new[] { (a, 0f, clip), (a, b, clip), (a, 0f, clip), (a, 0f, clip), (a, b, clip) }, panel.Concat(auto).Select(State));
        }

        // The pivot's frame is turned half round: the door swings from its local angle
        var pivot = Child("Pivot", new GameObject("Frame").transform);
        // Turning the frame 180 degrees makes the pivot's world and local rotations differ, so
        // only the local angle is checked.
        pivot.parent.Rotate(0, 180, 0);
        var swing = Add<AutomaticDoor>(new GameObject("Door", typeof(AudioSource)), ("_pivot", pivot), ("_openAngle", 80f), ("_openSpeed", 10f), ("_closeSpeed", 10f));
        Engine.Frame();
        // From -X it opens to 80, then closes; from behind (+X) it opens to -80
        foreach (var (x, angle) in new[] { (-2f, 80f), (-2f, 0f), (2f, -80f) })
        {
            // Child places the interactor at local x of the door: -2 on one side, 2 on the other.
            // The second call from -2 finds the door open and closes it to 0.
            swing.Open(Child("Who", swing, 0, x).gameObject);
            Engine.Seconds(2f);
            // Two seconds at speed 10 must reach each angle within 0.1 degree.
            True(Quaternion.Angle(Quaternion.Euler(0, angle, 0), pivot.localRotation) < .1f);
        }
    }

    [Fact]
    public void RequestedSimulationRunsInThePhysicsSceneForItsDuration()
    {
        new GameObject("Managers", typeof(UpdateManager));
        var manager = Add<PhysicsSimulatorManager>(new GameObject("Simulator"), ("_simulationDuration", .5f));
        var room = new GameObject("Room").transform;
        // Piece sits 2 units along x inside Debris, which hangs under Room. The SimulablePhysics
        // goes on Debris.
        var piece = Child("Piece", Child("Debris", room), 0, 2);
        piece.gameObject.AddComponent<Rigidbody>();
        var debris = piece.parent.gameObject.AddComponent<SimulablePhysics>();
        // Handed over after a second, from the recorded pose
        debris.Simulate();
        // At 0.9 s the debris is still in the room. By 1.1 s it has moved to the root of the scene
        // named PhysicsSimulatorScene, with the piece at its recorded position x 2 and the manager
        // simulating.
        Engine.Seconds(.9f);
        Same(room, debris.transform.parent);
        Engine.Seconds(.2f);
        Equal((Vector3.right * 2, (Transform)null, "PhysicsSimulatorScene", true), (piece.position, debris.transform.parent, debris.gameObject.scene.name, (bool)Engine.Get(manager, "_simulating")));
        // Another 0.5 s, the configured simulation duration, and the debris is back under Room,
        // disabled, with its piece inactive.
        Engine.Seconds(.5f);
        // The pieces' lifetimes ran out
        Equal((room, false, false), (debris.transform.parent, debris.enabled, piece.gameObject.activeSelf));
        // A representation's first copy is left as a root of the physics scene
        var shape = new GameObject("Shape").AddComponent<BoxCollider>();
        // All three entries refer to the same collider. After one frame exactly one BoxCollider
        // stands in the simulation scene, as a root.
        Engine.Set(manager, "_simulableColliders", new Collider[] { shape, shape, shape });
        manager.AddSimulableRepresentation(room.gameObject.AddComponent<BoxCollider>());
        Engine.Frame();
        Equal(new Transform[] { null }, Object.FindObjectsOfType<BoxCollider>().Where(c => c.gameObject.scene.name == "PhysicsSimulatorScene").Select(c => c.transform.parent));
    }

    [Fact]
    public void CapturesWritePngsOfTheGivenSize()
    {
        var capture = Add<CameraCapture>(new GameObject("Camera", typeof(Camera)), ("_size", new Vector2Int(8, 4)));
        // The folder does not exist yet: the capture makes it
        var folder = Application.dataPath + "/CameraCapture/";
        capture.Capture();
        capture.Capture360();
        // The R key makes a third capture. The file suffixes count 1, 2, 3 across the three
        // captures.
        Engine.Press(KeyCode.R);
        Engine.Frame();
        // PNG width and height: big-endian at bytes 16 and 20
        var sizes = new[] { "ScreenshotSplit1", "Screenshot3602", "ScreenshotSplit3" }.Select(f => File.ReadAllBytes(folder + f + ".png"));
        // Only the low two bytes of each four-byte field are read, which is enough for these
        // sizes. The 360 capture is 48 wide, six times the width of 8.
        Equal(new[] { (8, 4), (48, 4), (8, 4) }, sizes.Select(b => (b[18] << 8 | b[19], b[22] << 8 | b[23])));
    }

    [Fact]
    public void MeshGeneratorsBuildAWallAndAWallWithADoorGap()
    {
        var fields = new (string, object)[] { ("tileSize", 4f), ("wallHeight", 3f), ("wallThickness", .2f), ("doorSize", new Vector2(1, 2)) };
        // fields[..3] drops doorSize, so the plain wall gets only tile size, height and thickness.
        var wall = Add<WallMeshGenerator>(new GameObject("Wall", typeof(MeshFilter)), fields[..3]);
        var doorway = Add<DoorwayMeshGenerator>(new GameObject("Doorway", typeof(MeshFilter)), fields);
        wall.GenerateDoorway();
        doorway.GenerateDoorway();
        // Both sides of 4 x 3 less the 1 x 2 gap, triangles facing their normals
        foreach (var (generator, area) in new (Component, float)[] { (wall, 24f), (doorway, 20f) })
        {
            var mesh = generator.GetComponent<MeshFilter>().sharedMesh;
            Vector3[] v = mesh.vertices, n = mesh.normals;
            int[] t = mesh.triangles;
            // The cross product of two triangle edges has a length of twice the triangle's area.
            // Dotted with the first vertex's normal, it is positive when the winding faces that
            // normal. Half the sum is therefore the area of triangles facing their normals, minus
            // the area of any that face away.
            var facing = Enumerable.Range(0, t.Length / 3).Select(i => 3 * i).Sum(i => Vector3.Dot(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]), n[t[i]]));
            // The expected areas are 24 = 2 × 12 and 20 = 2 × (12 − 2). The bounds are tile size
            // by height by thickness.
            Equal((new Vector3(4, 3, .2f), area), (mesh.bounds.size, Mathf.Round(facing / 2)));
        }
    }
}
