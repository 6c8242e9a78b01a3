/*
 * Registers every scene name with the engine together with a builder that creates its objects, and
 * sets the build order the game loads from. Register must run before the first scene load, because
 * it also fills the level profile that Level hands to LevelLoadGenerated. Make creates objects and
 * records the parentless ones in Made. Add and Set write named fields through Engine.Set, and the
 * remaining helpers make text, sliders, resources and curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>What the game's scene files would hold: a builder for each scene the code loads.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Gives three levels, named "Level 1" to "Level 3".
    /// </summary>
    public const int LevelCount = 3;

    /// <summary>Root objects the builders made, so that inactive ones can be found by name.</summary>
    public static readonly List<GameObject> Made = new List<GameObject>();

    static GenerationProfile profile;

    public static void Register()
    {
        // The main menu's scene name comes from the gameplay settings and also heads the build
        // order.
        string menu = GameplaySettings.Instance.MainMenu;
        profile = ScriptableObject.CreateInstance<GenerationProfile>();
        profile.name = "Levels";
        // Level n gets save index n - 1 and 25 percent experience, so "Level 2" has index 1.
        profile.configurations = Enumerable.Range(1, LevelCount).Select(n => new GenerationProfile.Configuration
            { sceneName = $"Level {n}", levelSaveSceneIndex = n - 1, expPercentage = new CyviRa.Utilities.percentage { value = 25f } }).ToArray();
        Engine.RegisterScene(menu, MainMenu);
        // All three level names share the one Level builder.
        for (int n = 1; n <= LevelCount; n++) Engine.RegisterScene($"Level {n}", Level);
        // These two scenes each get only a tagged camera and are left out of the build order.
        Engine.RegisterScene("WinScene", () => Make("WinCamera", null, typeof(Camera)).tag = "MainCamera");
        Engine.RegisterScene("WorldManagement", () => Make("WorldCamera", null, typeof(Camera)).tag = "MainCamera");
        Engine.SetBuildOrder(new[] { menu }.Concat(Enumerable.Range(1, LevelCount).Select(n => $"Level {n}")).ToArray());
        Engine.AddResource("Prefabs/Flash", Prefab("Flash", typeof(ParticleSystem)));
    }

    static void MainMenu()
    {
        Make("MenuCamera", null, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
        var canvas = Make("Canvas", null).transform;
        // The selected level text starts as "1", the first level.
        Add<MainMenu>(Make("MainMenu", canvas), ("_selectedLevelText", Text("SelectedLevel", canvas, "1")));
        Add<PlayerProgressUI>(Make("PlayerProgress", canvas), ("_playerExpLevel", new[] { Text("PlayerLevel", canvas, "0") }));
    }

    /// <summary>The settings panel sits with the level's pause menu: its start reads the GameManager's player.</summary>
    static void SettingsMenu(Transform canvas)
    {
        var settings = Make("Settings", canvas);
        var panel = Make("SettingsPanel", settings.transform);
        panel.SetActive(false);
        Slider sfx = Slider("SfxSlider", panel.transform, "SFX"), music = Slider("MusicSlider", panel.transform, "Music"), look = Slider("LookSlider", panel.transform, "Look");
        var menu = Add<SettingsMenu>(settings, ("_sfxKey", "SFX"), ("_musicKey", "Music"), ("_lookKey", "Look"),
            ("_container", panel), ("_sfx", sfx), ("_music", music), ("_look", look));
        // The listeners are added in code once the menu exists, so each slider change calls the
        // matching setter.
        sfx.onValueChanged.AddListener(menu.SetSfx);
        music.onValueChanged.AddListener(menu.SetMusic);
        look.onValueChanged.AddListener(menu.SetLook);
    }

    /// <summary>
    /// SetParent with false keeps local values, so positions set later are relative to the parent.
    /// Only parentless objects go into Made.
    /// </summary>
    internal static GameObject Make(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        else Made.Add(g);
        foreach (var t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>
    /// Objects from here are not recorded in Made.
    /// </summary>
    internal static GameObject Prefab(string name, params Type[] types)
    {
        var g = Engine.Prefab(name);
        foreach (var t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>Adds a component and sets its serialized fields, as the scene file does.</summary>
    internal static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        // Reuses a T already on the object, such as one added through Make's type list, instead of
        // adding a second.
        return Set(g.GetComponent<T>() ?? g.AddComponent<T>(), fields);
    }

    internal static T Set<T>(T c, params (string field, object value)[] fields)
    {
        // Fields are written in the given order, so a field named twice ends with its last value.
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        return c;
    }

    internal static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Slider Slider(string name, Transform parent, string label)
    {
        // The label is a sibling made just before its slider and named after it with "Label"
        // added.
        Text(name + "Label", parent, label);
        return Make(name, parent).AddComponent<Slider>();
    }

    /// <summary>
    /// Resources.Load gives null when nothing exists at the path.
    /// </summary>
    internal static Material Mat(string name) { return Resources.Load<Material>("Materials/" + name); }

    internal static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }

    /// <summary>
    /// With the defaults, the curve is a straight line from 0 to 1 over time 0 to 1.
    /// </summary>
    internal static AnimationCurve Curve(float from = 0f, float to = 1f) { return AnimationCurve.Linear(0f, from, 1f, to); }
}
