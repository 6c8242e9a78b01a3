/*
 * Tests for the level's sound, lighting and settings code. Each test builds GameObjects inside
 * Engine.Build and writes private fields through Engine.Set. It then advances simulated time with
 * Engine.Frame or Engine.Seconds and checks audio sources, lights, mixer levels and renderers.
 * Level assembles the shared scene, and most tests call it before reading singletons such as
 * SFXManager.Instance or GameManager.Instance. Several tests also require Engine.Exceptions to be
 * empty, so a script that threw during the simulated frames fails them even when its visible
 * effect looked right.
 */
using CyviRa.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using LampType = Lamp.type;

public class AmbienceTests : TestBase
{
    /// <summary>
    /// Adds component T, sets each (field, value) pair on it in order through Engine.Set and
    /// returns it, so one expression both builds and configures a component.
    /// </summary>
    static T Add<T>(GameObject g, params (string, object)[] fields) where T : Component
    {
        var c = g.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// The field must hold a plain UnityEvent; any other type fails the cast, and a null field
    /// fails on AddListener.
    /// </summary>
    static void Listen(object owner, string field, UnityAction action) => ((UnityEvent)Engine.Get(owner, field)).AddListener(action);

    /// <summary>
    /// A missing parameter gives 1, a level no assertion here expects, so an unset parameter fails
    /// the comparison instead of passing as 0.
    /// </summary>
    static float Db(string name) => AudioSettings.Instance.AudioMixer.GetFloat(name, out var db) ? db : 1f;

    /// <summary>Managers, a player at (5, 0, 5), an idle chaser.</summary>
    static void Level(bool lampsOn = true)
    {
        Engine.Build(() =>
        {
            new GameObject("Managers", typeof(UpdateManager));
            Add<LevelLoadGenerated>(new GameObject("Level"), ("_environmentLampsOn", lampsOn));
            Add<SFXManager>(new GameObject("SFX"), ("_sfxChannel", Engine.Prefab("Channel").AddComponent<AudioSource>()), ("_totalSfxChannels", 2));
            new GameObject("Music", typeof(AudioSource), typeof(MusicManager));
            var player = new GameObject("Player", typeof(CharacterController), typeof(FirstPersonAIO));
            player.transform.position = new Vector3(5, 0, 5);
            var camera = new GameObject("Camera", typeof(Camera));
            // With worldPositionStays false the camera keeps its zero local pose, so it sits at
            // the player's (5, 0, 5).
            camera.transform.SetParent(player.transform, false);
            Add<ScreenShake>(camera, ("_container", camera.transform));
            new GameObject("Chaser").AddComponent<Chaser>().enabled = false;
            new GameObject("Game", typeof(GameManager));
        });
        // One frame is run after building, so every test starts from a scene that has been stepped
        // once.
        Engine.Frame();
    }

    /// <summary>
    /// Parameter types look up only types, so Lamp.type works here; method bodies use the LampType
    /// alias because the name Lamp there means this method.
    /// </summary>
    static Light Lamp(Lamp.type type)
    {
        var light = new GameObject("Lamp", typeof(MeshRenderer)).AddComponent<Light>();
        light.intensity = 2f;
        // Each lamp starts at intensity 2 with _turnSpeed 4. The fade test expects 2 to become 1
        // after 0.25 s and 0 after 0.5 s, a drop of 4 per second.
        Add<Lamp>(light.gameObject, ("_type", type), ("_renderer", light.GetComponent<MeshRenderer>()), ("_light", light), ("_turnSpeed", 4f));
        return light;
    }

    [Fact]
    public void ARandomNoisePlaysAtThePlayerWithinTheInterval()
    {
        Level();
        Engine.Seconds(41f);

        var channels = SFXManager.Instance.GetComponentsInChildren<AudioSource>();
        Assert.Contains(channels, c => c.transform.position == new Vector3(5, 0, 5));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheChaseTrackPlaysUntilStoppedAndSfxTakeTheChannelsInTurn()
    {
        Level();
        var music = MusicManager.Instance.GetComponent<AudioSource>();
        MusicManager.Instance.PlayTrack(true);
        Assert.True(music.isPlaying && music.clip == AudioSettings.Instance.ChaseTrack);
        MusicManager.Instance.PlayTrack(false);
        Assert.False(music.isPlaying);

        var clip = new AudioClip();
        // Three sounds share the two channels set in Level. The first two move a channel each to
        // Vector3.one and Vector3.up. The third, given no position, must leave both positions as
        // they are while every channel plays.
        SFXManager.Instance.PlaySfx(clip, Vector3.one);
        SFXManager.Instance.PlaySfx(clip, Vector3.up);
        SFXManager.Instance.PlaySfx(clip);
        var channels = SFXManager.Instance.GetComponentsInChildren<AudioSource>();
        // The expected array follows the order in which GetComponentsInChildren returns the
        // channels.
        Assert.Equal(new[] { Vector3.one, Vector3.up }, System.Array.ConvertAll(channels, c => c.transform.position));
        Assert.All(channels, c => Assert.True(c.isPlaying));
    }

    [Fact]
    public void EnvironmentLampsFadeOutAndFollowTheLevelWhileOtherLampsStayOn()
    {
        Light environment = null, flashlight = null;
        Engine.Build(() =>
        {
            new GameObject("Managers", typeof(UpdateManager));
            environment = Lamp(LampType.Environment);
            flashlight = Lamp(LampType.Flashlight);
        });
        // Both lamps are told to turn off, but only the environment lamp is expected to dim.
        environment.GetComponent<Lamp>().Turn(false, false);
        flashlight.GetComponent<Lamp>().Turn(false, false);
        Engine.Seconds(0.25f);
        Assert.Equal(1f, environment.intensity, 2);
        Engine.Seconds(0.25f);
        Assert.Equal(0f, environment.intensity, 3);
        Assert.Equal(2f, flashlight.intensity);

        // This Level starts with the lamps off, so an environment lamp created afterwards must go
        // dark on its own within 0.5 s, with no Turn call.
        Level(lampsOn: false);
        Engine.Build(() => environment = Lamp(LampType.Environment));
        Engine.Seconds(0.5f);
        Assert.Equal(0f, environment.intensity, 3);
    }

    [Fact]
    public void LevelLightsEventFollowsTheFlickeringUnlessVisualsAreOff()
    {
        // Index 0 of the returned counts tallies flicker starts and index 1 tallies stops. The
        // counts fill in later, while frames run.
        int[] Counts(string name)
        {
            var counts = new int[2];
            var e = new GameObject(name).AddComponent<LevelLightsEvent>();
            Listen(e, "_onLightsStartFlickering", () => counts[0]++);
            Listen(e, "_onLightsStopFlickering", () => counts[1]++);
            return counts;
        }
        Level();
        int[] flickering = null, plain = null;
        Engine.Build(() => { Lamp(LampType.Environment); flickering = Counts("Lights"); });
        Engine.Seconds(61f);
        Assert.True(flickering[0] >= 1 && flickering[1] >= 1);

        // With _visualEffects off the flicker is driven by hand through GameManager. The event
        // must then report the start once and drop the stop, giving { 1, 0 }.
        Engine.Set(GraphicSettings.Instance, "_visualEffects", false);
        Engine.Build(() => plain = Counts("Plain lights"));
        Engine.Frame();
        GameManager.Instance.OnLightsFlicker(true);
        GameManager.Instance.OnLightsFlicker(false);
        Assert.Equal(new[] { 1, 0 }, plain);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AudioSettingsSetTheMixerInDecibelsAndKeepTheLevels()
    {
        // Engine.Set returns the object it wrote to, so both stored levels are set in one chain.
        // RuntimeInit must then map SFX 0.8 to 0 dB and music 0.5 to -30 dB.
        var settings = Engine.Set(Engine.Set(AudioSettings.Instance, "SFX", 0.8f), "music", 0.5f);
        settings.RuntimeInit();
        Assert.Equal((0f, -30f), (Db("SFXVolume"), Db("MusicVolume")));

        // After a second RuntimeInit both levels must read 20 dB. This shows the new levels were
        // kept rather than reloaded from the old ones.
        settings.SetSFX(1f);
        settings.SetMusic(2f);
        settings.RuntimeInit();
        Assert.Equal((20f, 20f), (Db("SFXVolume"), Db("MusicVolume")));
    }

    [Fact]
    public void TheSettingsMenuShowsAppliesAndKeepsTheStoredValues()
    {
        // Each call builds a fresh Level and a menu with the storage keys SFX, Music and Look and
        // three new sliders. One frame is run before the slider values are read.
        SettingsMenu Menu()
        {
            SettingsMenu menu = null;
            Level();
            Slider S() => new GameObject("Slider").AddComponent<Slider>();
            Engine.Build(() => menu = Add<SettingsMenu>(new GameObject("Settings"), ("_sfxKey", "SFX"), ("_musicKey", "Music"),
                ("_lookKey", "Look"), ("_container", new GameObject("Panel")), ("_sfx", S()), ("_music", S()), ("_look", S())));
            Engine.Frame();
            return menu;
        }
        float Value(SettingsMenu menu, string slider) => ((Slider)Engine.Get(menu, slider)).value;
        float MusicSource() => MusicManager.Instance.GetComponent<AudioSource>().volume;

        var first = Menu();
        // Before anything is stored, the sliders start at 0.75, 0.75 and 0.5. The music level
        // reaches the mixer as -5 dB, while the music AudioSource stays at volume 1.
        Assert.Equal((0.75f, 0.75f, 0.5f), (Value(first, "_sfx"), Value(first, "_music"), Value(first, "_look")));
        // Look sets the scene's ambient light, not the music
        Assert.Equal((0.75f, -5f, 0.5f, 1f), (AudioListener.volume, Db("MusicVolume"), RenderSettings.ambientIntensity, MusicSource()));

        // SetLook(0.8) must also raise the player's sensitivity by 6 over this value, compared to
        // 3 decimals.
        float sensitivity = GameManager.Instance.Player.sensitivity;
        first.SetSfx(0.3f);
        first.SetLook(0.8f);
        Assert.Equal((0.3f, 0.8f, 1f), (AudioListener.volume, RenderSettings.ambientIntensity, MusicSource()));
        Assert.Equal(sensitivity + 6f, GameManager.Instance.Player.sensitivity, 3);

        int opened = 0, closed = 0;
        Listen(first, "_onOpen", () => opened++);
        Listen(first, "_onClose", () => closed++);
        var container = (GameObject)Engine.Get(first, "_container");
        first.Open(true);
        Assert.True(container.activeSelf);
        first.Open(false);
        Assert.Equal((1, 1, false), (opened, closed, container.activeSelf));

        // Engine.Reset clears the scene, and AudioListener.volume is set back to 1 by hand. The
        // 0.3 read later can then only come from the stored SFX value applied by the new menu.
        Engine.Reset();
        AudioListener.volume = 1f;
        var second = Menu();
        Assert.Equal((0.3f, 0.8f, 0.3f), (Value(second, "_sfx"), Value(second, "_look"), AudioListener.volume));
        // The new player must again sit at the first value plus 6, so the stored look setting is
        // applied once.
        Assert.Equal(sensitivity + 6f, GameManager.Instance.Player.sensitivity, 3);
    }

    [Fact]
    public void LevelMaterialSwapsTheCurrentMaterialForItsNoiseOne()
    {
        // noise and other are copies of current, so the three are separate objects in the
        // comparisons below.
        Material current = new Material(default(Shader)), noise = new Material(current), other = new Material(current);
        var wall = GraphicSettings.materialPairType.Wall;
        // _currentIndex 1 points at current in { other, current }. GraphicSettings gets this one
        // wall system, with noise as its noise pair.
        var system = Engine.Set(new GraphicSettings.MaterialSystem(), "_type", wall);
        Engine.Set(Engine.Set(system, "_materialPairs", new[] { other, current }), "_currentIndex", 1);
        Engine.Set(GraphicSettings.Instance, "_materialSystems", new[] { Engine.Set(system, "_noiseMaterialPairs", new[] { noise }) });

        // allSlots decides whether only the first matching slot or every matching slot is swapped.
        Renderer Swapped(bool allSlots)
        {
            var renderer = new GameObject("Wall").AddComponent<MeshRenderer>();
            renderer.sharedMaterials = new[] { other, current, current };
            Add<LevelMaterial>(renderer.gameObject, ("_type", wall), ("_renderers", new[] { renderer }), ("_allMaterialSlots", allSlots));
            return renderer;
        }
        Renderer first = null, all = null;
        Engine.Build(() => { first = Swapped(false); all = Swapped(true); });
        Engine.Frame();

        Assert.Equal(new[] { other, noise, current }, first.sharedMaterials);
        Assert.Equal(new[] { other, noise, noise }, all.sharedMaterials);
    }
}
