/*
 * Drives whole levels through the game's flow (pausing, taking hits, winning and losing, the
 * game-over buttons and the main menu's level picker) and checks the state, UI and saved data each
 * step leaves behind. Each level is started through Level, which first writes fixed experience and
 * reward numbers into the shared GameplaySettings instance by reflection, so the experience sums
 * asserted later follow from those numbers. Scenes are loaded by name and given frames to start
 * before anything is read, and panels and texts are read from private fields.
 */
using System.Linq;
using CyviRa.ExperienceSystem;
using CyviRa.SaveSystem;
using CyviRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : TestBase
{
    /// <summary>The example's level (each level gives 25 % of the missing experience); experience caps at 1000 in
    /// steps of 100, with one reward worth 10 per level reached.</summary>
    static GameManager Level(int n = 1)
    {
        // GameplaySettings.Instance is shared, so each call overwrites the same fields. Engine.Set
        // returns its target, which lets the experience system be created and then set further in
        // place.
        var settings = GameplaySettings.Instance;
        var rewards = ScriptableObject.CreateInstance<LevelRewardBase>();
        Engine.Set(rewards, "_normalRewards", new[] { new RewardData { icon = new Sprite() } });
        var exp = Engine.Set(ScriptableObject.CreateInstance<ExpSystem>(), "_expPerLevel", 100);
        Engine.Set(exp, "_maxLevel", 9);
        Engine.Set(exp, "_rewardValuePerLevel", 10);
        Engine.Set(exp, "_rewardSystem", rewards);
        Engine.Set(settings, "_expSystem", exp);
        Engine.Set(settings, "_playerStartingHealth", 3u);

        // Settings are written before the load so the level sees them once it starts. Two frames
        // let the scene load and its objects start before the manager is returned.
        Scenes.Register();
        GameplaySettings.SelectedLevel = n;
        SceneManager.LoadScene($"Level {n}");
        Engine.Frames(2);
        return GameManager.Instance;
    }

    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    /// <summary>
    /// Reads one of the game-over panel's private GameObject fields, so the checks can tell whether
    /// the win or the lose panel is showing.
    /// </summary>
    static GameObject Panel(string field) { return (GameObject)Engine.Get(Find<GameOverPanel>(), field); }

    [Fact]
    public void ThePauseKeyAndThePauseMenuPauseTheGameUntilItIsOver()
    {
        var game = Level();
        var menu = Find<PauseMenu>();
        var hud = UIManager.Instance;
        var container = (GameObject)Engine.Get(menu, "_container");
        bool? raised = null;
        // raised keeps the last value OnPause sent and stays null until the first pause, so a
        // later check can tell a resume (false) from a pause.
        game.OnPause += p => raised = p;

        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        // Escape pauses: the menu opens, time stops and the cursor is freed. The next Escape
        // undoes all three.
        Assert.True(game.Paused && raised == true && container.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(game.Paused || container.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Here Escape pauses and Continue resumes, so OnPause's last value is false.
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        menu.Continue();
        Assert.False(game.Paused || container.activeSelf || raised == true);

        // Once the game is lost, Escape no longer pauses.
        game.Lose();
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.False(game.Paused || container.activeSelf);

        // A level restarted while paused runs on its own objects at full speed.
        game.Pause(true);
        // Restarting reloads the level. Exactly one of each manager is found, the old HUD's
        // handler is gone from the static subtitle event, time runs again, and Escape pauses the
        // new GameManager.
        menu.Restart();
        Engine.Frames(2);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<Player>());
        Assert.Single(Object.FindObjectsOfType<SFXManager>());
        Assert.DoesNotContain(CyviRa.Systems.SubtitlesManager.onSubtitles.GetInvocationList(), d => d.Target == (object)hud);
        Assert.Equal(1f, Time.timeScale);
        Engine.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(GameManager.Instance.Paused);
    }

    [Fact]
    public void EachAttackTakesOneHealthAndTheLastLosesTheGame()
    {
        var game = Level();
        var bar = (DynamicBarBase)Engine.Get(Find<UIManager>(), "_healthbar");

        // Starting health is 3, so two attacks leave 1 and the bar shows 1 of 3. The third attack
        // reaches 0 and loses the game: the player is disabled and the lose panel shows without
        // the Completed text.
        Chaser.Instance.OnPlayerAttacked();
        Chaser.Instance.OnPlayerAttacked();
        Assert.Equal(1, game.PlayerHealth);
        Assert.Equal(1f, bar.Value);
        Assert.Equal(3f, bar.MaxValue);
        Assert.False(game.GameOver);

        Chaser.Instance.OnPlayerAttacked();
        Assert.True(game.GameOver);
        Assert.False(game.Player.enabled);
        Assert.True(Panel("_losePanel").activeSelf);
        Assert.False(Panel("_winPanel").activeSelf);
        Assert.DoesNotContain("Completed", ((TextMeshProUGUI)Engine.Get(Find<GameOverPanel>(), "_levelNumber")).text);
        // A further attack after the loss leaves both health and the bar at 0.
        Chaser.Instance.OnPlayerAttacked?.Invoke();
        Assert.Equal(0, game.PlayerHealth);
        Assert.Equal(0f, bar.Value);
    }

    [Fact]
    public void WinningGivesExperienceAndRewardsOnlyTheFirstTime()
    {
        // The save starts at 240 experience and level 2. The missing experience is 1000 − 240 =
        // 760, and a win earns 25 % of it, which is 190, giving 430. At 100 per level that is
        // level 4, so levels 3 and 4 are newly reached and two rewards are saved.
        SaveSystem.LoadGame();
        SaveSystem.saveFile.playerExp = 240;
        SaveSystem.saveFile.playerLevelUp.newLevel = 2;
        SaveSystem.SaveGame();
        var game = Level(2);

        game.Win();
        SaveSystem.LoadGame();
        var save = SaveSystem.saveFile;
        Assert.Equal(430, save.playerExp);
        Assert.Equal(4, save.playerLevelUp.newLevel);
        Assert.Equal(new[] { 3, 4 }, save.rewards.Select(r => r.level));
        Assert.Equal(2, save.currentLevel);
        Assert.True(Panel("_winPanel").activeSelf);
        Assert.False(Panel("_losePanel").activeSelf);
        Assert.Equal("2 Completed", ((TextMeshProUGUI)Engine.Get(Find<GameOverPanel>(), "_levelNumber")).text);

        Engine.Seconds(10f);
        var popup = Find<ExpPopup>();
        // Within ten seconds the popup shows 190 earned, the slider at 430 and level 4. Its single
        // reward item shows 70, the 10 per level for levels 3 and 4 (30 + 40).
        Assert.Equal("190", ((TextMeshProUGUI)Engine.Get(popup, "_earnedExp")).text);
        Assert.Equal(430f, ((Slider)Engine.Get(popup, "_expSlider")).value);
        Assert.Equal("4", ((TextMeshProUGUI)Engine.Get(popup, "_levelText")).text);
        var reward = ((System.Collections.Generic.List<ExpPopupReward>)Engine.Get(popup, "_itemRewards")).Single();
        Assert.Equal("70", ((TextMeshProUGUI)Engine.Get(reward, "_amount")).text);

        // Winning the same level again adds nothing, so the saved experience stays 430.
        game.Win();
        SaveSystem.LoadGame();
        Assert.Equal(430, SaveSystem.saveFile.playerExp);

        // A level without a generation profile is won without experience.
        game = Level(3);
        LevelLoadGenerated.levelLoadGenerated.profile = null;
        game.Win();
        Assert.True(game.GameOver && Panel("_winPanel").activeSelf);
    }

    [Theory]
    [InlineData("Continue", 2, "Level 3")]
    [InlineData("Continue", 3, "Level 1")]
    [InlineData("Restart", 2, "Level 2")]
    [InlineData("Quit", 2, "MainMenu")]
    public void TheGameOverButtonsLoadTheNextOrSameLevelOrTheMenu(string button, int level, string scene)
    {
        // Each row calls the named public GameOverPanel method by reflection. Continue from the
        // third level goes back to Level 1, and Quit expects the main menu name taken from
        // settings.
        Level(level);
        typeof(GameOverPanel).GetMethod(button).Invoke(Find<GameOverPanel>(), null);
        Engine.Frame();

        Assert.Equal(scene == "MainMenu" ? GameplaySettings.Instance.MainMenu : scene, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheMainMenuStepsTheSavedLevelWithinTheLevelsAndPlaysIt()
    {
        // With no saved level, Play loads Level 1.
        Scenes.Register();
        SceneManager.LoadScene(GameplaySettings.Instance.MainMenu);
        Engine.Frame();
        Find<MainMenu>().Play();
        Engine.Frame();
        Assert.Equal("Level 1", SceneManager.GetActiveScene().name);

        // The menu shows the saved level 2. The player level 5 is set only on the loaded save
        // data, without saving, and the progress UI still shows it.
        SaveSystem.Save("Current Level", 2);
        SaveSystem.LoadGame();
        SaveSystem.saveFile.playerLevelUp.newLevel = 5;
        SceneManager.LoadScene(GameplaySettings.Instance.MainMenu);
        Engine.Frames(2);
        var menu = Find<MainMenu>();
        var text = (TextMeshProUGUI)Engine.Get(menu, "_selectedLevelText");
        Assert.Equal("2", text.text);
        Assert.Equal("5", ((TextMeshProUGUI[])Engine.Get(Find<PlayerProgressUI>(), "_playerExpLevel"))[0].text);

        // Stepping stops at the ends instead of wrapping: four steps up from 2 stop at 3, four
        // steps down stop at 1, and the stepped level is saved.
        for (int i = 0; i < 4; i++) menu.NextLevel(true);
        Assert.Equal("3", text.text);
        for (int i = 0; i < 4; i++) menu.NextLevel(false);
        Assert.Equal("1", text.text);
        Assert.Equal(1, SaveSystem.Load("Current Level", 0));

        // Play starts the selected level, here 2, and records it in SelectedLevel.
        menu.NextLevel(true);
        menu.Play();
        Engine.Frame();
        Assert.Equal(2, GameplaySettings.SelectedLevel);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
    }
}
