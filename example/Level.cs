/*
 * Builds each level scene in code, the same builder serving every level name. Managers come first,
 * then the player, chaser, stalker, dungeon, HUD and props manager, each wired to the others by
 * setting component fields by name through Add and Set. The player transform and chaser returned
 * here are passed to the stalker and dungeon builders, so the build order matters. Width, Depth,
 * RoomSize and WallHeight are shared with the dungeon builder, which places rooms on a RoomSize
 * grid and hangs lamps under WallHeight.
 */
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.TextSync;
using CyviRa.Input;
using CyviRa.Systems;
using CyviRa.Tools;
using CyviRa.UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The chaser starts in a room at least 50 units from the starting room (DungeonGenerator.GetRandomNonVisualizedRoom).
    const int Width = 4, Depth = 4;
    /// <summary>
    /// The grid holds 4 by 4 rooms of 20 units, so centres run from 0 to 60 and floors from -10 to
    /// 70 on x and z; lamps hang at WallHeight - 0.1 = 2.9.
    /// </summary>
    const float RoomSize = 20f, WallHeight = 3f;

    static void Level()
    {
        Make("UpdateManager", null, typeof(UpdateManager));
        // profile is the GenerationProfile that Scenes.Register builds, so Register must have run
        // before any level is built.
        Add<LevelLoadGenerated>(Make("LevelLoadGenerated", null), ("_environmentLampsOn", true), ("profile", profile));
        Add<GameManager>(Make("GameManager", null), ("_pauseButton", KeyCode.Escape));
        // Escape is bound twice: as GameManager's pause button and as the Pause action in
        // InputManager's UI action map.
        var pause = new InputManager.Keymap { actionMap = InputManager.ActionMapType.UI, action = "Pause", key = KeyCode.Escape };
        Add<InputManager>(Make("InputManager", null), ("_keymaps", new[] { pause }));
        Make("SubtitlesManager", null, typeof(SubtitlesManager));
        var channel = Prefab("SfxChannel", typeof(AudioSource));
        // The channel AudioSource comes from a prefab object, not from a scene root, and is set
        // with a channel count of 4.
        Add<SFXManager>(Make("SFXManager", null), ("_sfxChannel", channel.GetComponent<AudioSource>()), ("_totalSfxChannels", 4));
        Make("MusicManager", null, typeof(AudioSource), typeof(MusicManager));

        // Player and Chaser return the references that Stalker and Dungeon take, so these calls
        // keep this order. GameManager already exists before Ui, whose pause listeners use
        // GameManager.Instance.
        var player = Player();
        var chaser = Chaser();
        Stalker(player);
        Dungeon(player, chaser);
        Ui();
        Add<PropsManager>(Make("PropsManager", null), ("_propSpawnChance", 50f), ("_propDatabase", new PropHandler[] { PlacedProps(), WindowProps() }));
    }

    /// <summary>
    /// Builds the local player: a kinematic rigidbody with a capsule collider and character
    /// controller, a Head child holding the camera 0.8 above it, both weapon rigs under the camera,
    /// and a Feet marker one unit below the root. The root stands at y = 1, so Feet sits at world y
    /// = 0, the level of the room floors. Head must stay the root's first child, because Stalker
    /// reads it with player.GetChild(0).
    /// </summary>
    static Transform Player()
    {
        var g = Make("LocalPlayer", null);
        g.tag = "Player";
        g.transform.position = new Vector3(0f, 1f, 0f);
        g.AddComponent<Rigidbody>().isKinematic = true;
        g.AddComponent<CapsuleCollider>();
        g.AddComponent<CharacterController>();
        g.AddComponent<Animator>();
        var head = Make("Head", g.transform);
        var cam = Make("Camera", head.transform, typeof(Camera), typeof(AudioListener));
        // Tagged MainCamera so that Camera.main returns it.
        cam.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(0f, 0.8f, 0f);
        // The shake component sits on the camera, while its _container is the Head above it.
        Add<ScreenShake>(cam, ("_container", head.transform));
        Add<FirstPersonAIO>(g, ("fpCamera", cam.transform));
        // Builds one weapon as a child of the camera with its own Animator and AudioSource. A
        // magazine size of 0 marks melee: Rig("Melee", 1, 0, 0.6f, "Swing") gets an attack range
        // of 2, while the pistol with 6 rounds gets 50. Casting Physics.AllLayers to LayerMask
        // puts every layer in _attackLayer.
        WeaponHandler Rig(string name, int damage, int mag, float cooldown, string sound) => Add<WeaponHandler>(Make(name, cam.transform, typeof(Animator), typeof(AudioSource)),
            ("_attackCooldown._time", cooldown), ("_reloadTime._time", 1f), ("_attackRange", mag > 0 ? 50f : 2f), ("_attackLayer", (LayerMask)Physics.AllLayers),
            ("_fireSounds", new[] { Clip(sound) }), ("_hitSounds", new[] { Clip("Hit") }), ("_reloadSounds", new[] { Clip("Reload") }),
            ("_emptyFireSounds", new[] { Clip("Empty") }), ("_damage", damage), ("_damageForce", 200f), ("_magSize", mag), ("_ammoConsumption", 1));
        // Both weapons deal 1 damage; they differ in cooldown, 0.4 for the pistol against 0.6 for
        // melee, and in their fire sound.
        var pistol = Rig("Pistol", 1, 6, 0.4f, "Shot");
        var melee = Rig("Melee", 1, 0, 0.6f, "Swing");
        var feet = Make("Feet", g.transform);
        feet.transform.localPosition = Vector3.down;
        // flyYCurve rises from 0 to 1 at the halfway point and falls back to 0, an arc, whereas
        // the other curves are Curve()'s straight line from 0 to 1. The fake walls use the same
        // shard builder as the dungeon's shattered doors and walls.
        Add<Player>(g, ("cam", cam.GetComponent<Camera>()), ("floorPositionObject", feet.transform),
            ("fakeWallPrefab_first", Shattered("FakeWallFirst", 4)), ("fakeWallPrefab_middle", Shattered("FakeWallMiddle", 4)),
            ("flyDistanceMinMax", new Vector2(5f, 30f)), ("fakeWallsDistanceMinMax", new Vector2(1f, 3f)), ("flyTime", 2f),
            ("flyXCurve", Curve()), ("flyYCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f))),
            ("maxFlyHeight", 2f), ("lookCurve", Curve()), ("maxLookElevation", 30f), ("maxRotationSpeed", 5f),
            ("landingHeightDiff", 1f), ("standingUpTime", 1f), ("standingUpHeightCurve", Curve()), ("standingUpCameraCurve", Curve()),
            ("fpControllerMouseSensitivity", 2f), ("_pistolRig", pistol), ("_meleeRig", melee), ("_fireInput", KeyCode.Mouse0));
        return g.transform;
    }

    /// <summary>
    /// Builds a prefab of kinematic shards laid out two per row: shard i sits at x = i % 2 - 0.5
    /// and y = i / 2 - 0.5 with integer division. Four shards therefore fill (-0.5, -0.5), (0.5,
    /// -0.5), (-0.5, 0.5) and (0.5, 0.5), and six add a third row at y = 1.5. The prefab's own new
    /// AudioSource becomes source.
    /// </summary>
    static ShatteredObject Shattered(string name, int shards)
    {
        var g = Prefab(name);
        for (int i = 0; i < shards; i++)
        {
            var shard = Make($"Shard{i}", g.transform);
            shard.transform.localPosition = new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0f);
            shard.AddComponent<MeshRenderer>().sharedMaterial = Mat("Shard");
            shard.AddComponent<BoxCollider>();
            // Kinematic, so gravity and collisions leave each shard where it was placed.
            shard.AddComponent<Rigidbody>().isKinematic = true;
        }
        return Add<ShatteredObject>(g, ("source", g.AddComponent<AudioSource>()), ("pitchMinMax", new Vector2(0.9f, 1.1f)), ("shatterSound", Clip("Shatter")),
            ("repairTime1", 1f), ("repairCurve1", Curve()), ("repairDelayTime", 3f), ("repair2ZShift", 0.5f), ("repairTime2", 1f), ("repairCurve2", Curve()),
            ("explosionForce", 5f), ("upwardsModifier", 1f), ("useHoleHider", true), ("_explosionRadius", 2f));
    }

    /// <summary>
    /// Builds the chaser from one object whose own renderer, animator and audio source go back into
    /// its fields, plus an inactive ragdoll of three kinematic bones.
    /// </summary>
    static Chaser Chaser()
    {
        var g = Make("Chaser", null, typeof(MeshRenderer), typeof(Animator), typeof(AudioSource));
        // The box is centred on the object's pivot, so it reaches 1 unit above and below it.
        g.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.8f);
        var ragdoll = Make("ChaserRagdoll", g.transform);
        for (int i = 0; i < 3; i++) Make($"Bone{i}", ragdoll.transform, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>().isKinematic = true;
        ragdoll.AddComponent<Ragdoll>();
        ragdoll.SetActive(false);
        return Add<Chaser>(g, ("speed", 3f), ("unseenSpeed", 6f), ("chanceOfChoosingRandomEntry", 0.2f), ("chanceOfRandomTeleport", 0.1f),
            ("chaseTeleportChance", 0.3f), ("teleportRoomDistance", 2), ("catchDistance", 1.5f), ("worldOffset", Vector3.up), ("chaseTimeMinMax", new Vector2(10f, 20f)),
            ("_despawnDelay._time", 5f), ("rend", g.GetComponent<MeshRenderer>()), ("animator", g.GetComponent<Animator>()), ("source", g.GetComponent<AudioSource>()),
            ("sawChaserRoomSounds", new[] { Clip("ChaserSeen") }), ("chaseSounds", new[] { Clip("ChaserGrowl") }), ("timeBetweenChaseSoundsMinMax", new Vector2(3f, 6f)),
            ("teleportSound", Clip("Teleport")), ("stopChaseSounds", new[] { Clip("ChaserStop") }), ("unseedDoorBustSound", Clip("DoorBust")),
            ("hitPlayerSound", Clip("HitPlayer")));
    }

    /// <summary>
    /// Builds the stalker at x = RoomSize = 20, the centre of Room_1_0, with a kinematic body and
    /// an inactive one-bone ragdoll. _head is the player's first child, the Head that carries the
    /// camera, and every line list comes from Lines.
    /// </summary>
    static void Stalker(Transform player)
    {
        var g = Make("Stalker", null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator), typeof(Eyes), typeof(Emoter), typeof(SalsaTextSync), typeof(AudioSource));
        g.transform.position = new Vector3(RoomSize, 0f, 0f);
        g.layer = 2; // Ignore Raycast: its own capsule must not hide it from the player's sight line
        g.GetComponent<Rigidbody>().isKinematic = true;
        var body = g.GetComponent<CapsuleCollider>();
        // The centre is one unit up, so the capsule sits above the pivot instead of around it.
        body.center = Vector3.up;
        body.radius = 0.3f;
        var ragdoll = Make("StalkerRagdoll", g.transform);
        Make("StalkerBone", ragdoll.transform, typeof(Rigidbody), typeof(BoxCollider));
        ragdoll.SetActive(false);
        // _ragdoll gets the Ragdoll that is added within this argument list to the already
        // inactive StalkerRagdoll object.
        Add<Stalker>(g, ("_speakSource", g.GetComponent<AudioSource>()), ("_ragdoll", ragdoll.AddComponent<Ragdoll>()), ("_head", player.GetChild(0)),
            ("_normalEmote", "smile"), ("_scaryEmote", "scream"), ("_scaryEmoteChance", 0.5f),
            ("_scaryModeDuration._minRange", 5f), ("_scaryModeDuration._maxRange", 10f), ("_teleportDistance", 8f), ("_disappearAngle", 45f), ("_stareDistance", 6f), ("_stareAngle", 20f),
            ("_stareDuration._time", 3f), ("_speakRateScary", 0.8f), ("_speakRateAndroidScary", 0.6f), ("_pitchScary", 0.6f),
            ("_randomLines", Lines("Do you hear that?", "Stay with me.")), ("_leaveBehindLines", Lines("Don't leave me here!")),
            ("_teleportDoorLines", Lines("I am right behind this door.")), ("_playerStareLines", Lines("Why are you staring?")),
            ("_pointGunLines", Lines("Put that gun down.")), ("_pointMeleeLines", Lines("Put that down.")), ("_hurtLines", Lines("That hurts!")),
            ("_deadLines", Lines("You will pay for this.")), ("_afterdeathLines", Lines("I am still here.")), ("_scaryLines", Lines("GET OUT!")));
    }

    /// <summary>
    /// Each call builds a new SpeakLines and sets its _lines, so no two line lists share one
    /// object.
    /// </summary>
    static SpeakLines Lines(params string[] lines)
    {
        return Set(new SpeakLines(), ("_lines", lines));
    }

    /// <summary>
    /// Hangs a lamp at the room's centre, 0.1 below WallHeight (2.9 with WallHeight 3), with a Glow
    /// child as its _container. The name carries the room's grid coordinates, so a lamp such as
    /// Lamp_2_3 can be told apart when objects are found by name.
    /// </summary>
    static void Lamp(Transform room, Vector2Int coords)
    {
        var g = Make($"Lamp_{coords.x}_{coords.y}", room, typeof(MeshRenderer), typeof(Light), typeof(AudioSource));
        g.transform.localPosition = new Vector3(0f, WallHeight - 0.1f, 0f);
        var glow = Make("Glow", g.transform);
        // The lamp object's own AudioSource and Light fill _turnOnSound and _light, and two loaded
        // materials give its on and off looks.
        Add<Lamp>(g, ("_type", global::Lamp.type.Environment), ("_renderer", g.GetComponent<MeshRenderer>()), ("_onMaterial", Mat("LampOn")),
            ("_offMaterial", Mat("LampOff")), ("_turnOnSound", g.GetComponent<AudioSource>()), ("_light", g.GetComponent<Light>()), ("_turnSpeed", 4f), ("_container", glow));
    }

    /// <summary>
    /// Builds the placed-props handler prefab with two kinds: crates with random rotation and
    /// cobwebs marked _inCeling. _maxProps is given a range of 1 to 3.
    /// </summary>
    static PropHandler PlacedProps()
    {
        var g = Prefab("PlacedProps");
        var crate = new PlacedProps.PropData();
        Set(crate, ("_prefab", Prefab("Crate", typeof(MeshRenderer), typeof(BoxCollider))), ("_randomizeRotation", true));
        var ceiling = new PlacedProps.PropData();
        Set(ceiling, ("_prefab", Prefab("Cobweb", typeof(MeshRenderer))), ("_inCeling", true));
        return Add<PlacedProps>(g, ("_props", new[] { crate, ceiling }), ("_maxProps._minRange", 1f), ("_maxProps._maxRange", 3f));
    }

    static PropHandler WindowProps()
    {
        return Add<WindowProps>(Prefab("WindowProps"), ("_verticalOffset", 1.5f), ("_windows", new[] { Prefab("Window", typeof(MeshRenderer)) }));
    }

    /// <summary>
    /// Builds the level HUD under one root: health bar, item counter, subtitles, gun ammo readout,
    /// settings and pause menus, and the game-over panel with its experience popup. Several of
    /// these objects are switched off only after their components have been added and wired.
    /// </summary>
    static void Ui()
    {
        var canvas = Make("HUD", null).transform;
        var bar = Make("HealthBar", canvas);
        var fill = Make("HealthFill", bar.transform).AddComponent<Image>();
        var health = Add<DynamicFillBar>(bar, ("_fillBar", fill), ("_fillSpeed", 2f), ("_emptySpeed", 2f));
        var gun = Make("GunUI", canvas);
        // The items text starts as "0/0", which is what the format "{0}/{1}" gives for 0 of 0; mag
        // and ammo both start at "0".
        Add<UIManager>(Make("UIManager", canvas), ("_healthbar", health), ("_pickItemsText", Text("ItemsText", canvas, "0/0")), ("_pickItemTextFormat", "{0}/{1}"),
            ("_subtitles", Text("Subtitles", canvas)), ("_gunUI", gun), ("_mag", Text("Mag", gun.transform, "0")), ("_ammo", Text("Ammo", gun.transform, "0")));
        gun.SetActive(false);

        SettingsMenu(canvas);
        var pause = Make("PauseMenu", canvas);
        var pausePanel = Make("PausePanel", pause.transform);
        pausePanel.SetActive(false);
        // The pause menu's _onOpen and _onClose fields are read by name through Engine.Get and
        // cast to UnityEvent. Their listeners pause and resume the game through
        // GameManager.Instance, which is looked up each time an event fires.
        var menu = Add<PauseMenu>(pause, ("_container", pausePanel));
        ((UnityEngine.Events.UnityEvent)Engine.Get(menu, "_onOpen")).AddListener(() => GameManager.Instance.Pause(true));
        ((UnityEngine.Events.UnityEvent)Engine.Get(menu, "_onClose")).AddListener(() => GameManager.Instance.Pause(false));

        var over = Make("GameOverPanel", canvas);
        GameObject win = Make("WinPanel", over.transform), lose = Make("LosePanel", over.transform);
        var expGo = Make("ExpPopup", over.transform);
        var expBox = Make("ExpContainer", expGo.transform);
        var reward = Make("RewardTemplate", expBox.transform);
        // The reward entry built here becomes the popup's _itemRewardTemplate and is hidden right
        // after the popup is wired.
        var rewardItem = Add<ExpPopupReward>(reward, ("_icon", Make("RewardItemIcon", reward.transform).AddComponent<Image>()), ("_amount", Text("RewardAmount", reward.transform)));
        var exp = Add<ExpPopup>(expGo, ("_container", expBox), ("_previousLevelExp", Text("PreviousExp", expBox.transform)), ("_nextLevelExp", Text("NextExp", expBox.transform)),
            ("_earnedExp", Text("EarnedExp", expBox.transform)), ("_expSlider", Make("ExpSlider", expBox.transform).AddComponent<Slider>()),
            ("_sliderDelay", 0.5f), ("_sliderSpeed", 100f), ("_sliderAcceleration", 50f), ("_rewardIcon", Make("RewardIcon", expBox.transform).AddComponent<Image>()),
            ("_levelText", Text("ExpLevel", expBox.transform)), ("_itemRewardTemplate", rewardItem));
        reward.SetActive(false);
        // The popup's _onLevelUp event, read the same way as the pause events, is made to play the
        // panel's level-up sound.
        var panel = Add<GameOverPanel>(over, ("_winPanel", win), ("_losePanel", lose), ("_levelNumber", Text("LevelNumber", over.transform)), ("_expPanel", exp));
        ((UnityEngine.Events.UnityEvent)Engine.Get(exp, "_onLevelUp")).AddListener(panel.PlayLevelUpSound);
        // Win, lose and the experience container start hidden, while the game-over root itself
        // stays active.
        win.SetActive(false);
        lose.SetActive(false);
        expBox.SetActive(false);
    }
}
