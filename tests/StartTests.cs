/*
 * Checks that a level starts cleanly and that settings assets load as single instances. Level 1
 * runs for 120 frames with no exceptions; the update, game, UI and player managers are present,
 * the dungeon has 16 rooms, and the first room is current. The shipped settings are checked for a
 * single instance and mixer volumes at 0. A settings class marked EasySettings must be read from a
 * JSON file in an added resource folder.
 */
using System.ComponentModel;
using System.IO;
using CyviRa.Settings;
using CyviRa.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestBase
{
    [Fact]
    public void TheStartLoadsALevelThatRunsWithItsManagers()
    {
        Scenes.Register();
        SceneManager.LoadScene("Level 1");
        Engine.Frames(120);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);
        Assert.NotNull(UpdateManager.Instance);
        Assert.NotNull(GameManager.Instance);
        Assert.NotNull(UIManager.Instance);
        Assert.NotNull(Player.Instance);
        Assert.Equal(16, DungeonGenerator.Instance.dungeon.Length);
        Assert.Same(DungeonGenerator.Instance.dungeon[0, 0], DungeonGenerator.Instance.currentRoom);
    }

    [Fact]
    public void SettingsLoadTheirShippedAssetsOnceAndSetTheMixer()
    {
        var audio = AudioSettings.Instance;

        Assert.Same(audio, AudioSettings.Instance);
        Assert.Same(GraphicSettings.Instance, GraphicSettings.Instance);
        Assert.Equal("MainMenu", GameplaySettings.Instance.MainMenu);
        Assert.True(audio.AudioMixer.GetFloat("SFXVolume", out var sfx));
        Assert.True(audio.AudioMixer.GetFloat("MusicVolume", out var music));
        Assert.Equal(0f, sfx, 3);
        Assert.Equal(0f, music, 3);

        string folder = Path.Combine(Engine.DataPath, "Resources");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "TaggedSettings.json"), "{ \"volume\": 0.5 }");
        // The folder is removed in finally so later loads do not read from it.
        Engine.ResourceFolders.Add(folder);
        try { Assert.Equal(0.5f, TaggedSettings.Instance.volume); }
        finally { Engine.ResourceFolders.Remove(folder); }
    }

    [Description("another attribute, listed first"), EasySettings]
    public class TaggedSettings : EasySettingsProvider<TaggedSettings>
    {
        public float volume;
        public override void RuntimeInit() { }
    }
}
