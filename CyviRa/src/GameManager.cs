/*
 * Runs one level's session as a singleton. Start finds the player, camera and screen shake, loads
 * the save and seeds timers for noises, flickering and power cuts; Update then polls the pause key
 * and, unless paused or over, drives the noise and light routines. Chaser attacks lower health
 * until Lose. Win grants first-time experience through AddExperience, which writes levels, rewards
 * and experience back into the save. Lamps register through AddLamp and RemoveLamp so the light
 * routine can switch them together, and listeners follow pause, attacks, game over, experience and
 * flicker through the public delegate fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using CyviRa.ExperienceSystem;
using CyviRa.SaveSystem;
using CyviRa.Tools;
using CyviRa.Utilities;

using Random = UnityEngine.Random;

/// <summary>
/// Singleton that owns pause, win and lose, experience and rewards, and the ambient
/// noise, flicker and power-cut routines.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager _instance;
    public static GameManager Instance {  get { return _instance; } }

    [SerializeField]
    private bool _tutorialMode;

    [SerializeField]
    private KeyCode _pauseButton;

    private bool _paused;
    public bool Paused { get { return _paused; } }

    private bool _gameOver;
    public bool GameOver { get { return _gameOver; } }

    private DungeonGenerator _dungeonGenerator;
    public DungeonGenerator DungeonGenerator { get { return _dungeonGenerator; } }

    [System.Serializable]
    public class LevelUpInfo
    {
        public int previousLevelExp;
        public int nextLevelExp;
        public int newLevel;

        public RewardInfo reward;

        public bool leveledUp;
    }
    private LevelUpInfo[] _levelUps;
    private LevelUpInfo[] _doubleRewardLevelUps;

    private Timer _randomNoiseTimer;
    private Timer _lightsFlickeringTimer;

    private float _lightsFlickeringStartTime;
    private bool _lightsAreFlickering;
    private TimedPattern _flickeringPattern;
    private List<Lamp> _worldLamps;

    private bool _levelMaterialsRandomized;
    private Material _randomWallMaterial;
    private Material _randomFloorMaterial;

    private bool _worldLightsOn;
    private bool _electricityIsOff;

    private Timer _electricityOffTimer;
    private Timer _electricityOffDuration;

    private float _flickeringSpeed;

    private int _playerHealth;
    public int PlayerHealth { get { return _playerHealth; } }
    public bool TutorialMode { get { return _tutorialMode; } }

    private FirstPersonAIO _player;
    public FirstPersonAIO Player { get { return _player; } }

    private Camera _camera;
    public Camera Camera { get { return _camera; } }

    private ScreenShake _screenShake;
    public ScreenShake ScreenShake { get { return _screenShake; } }

    public delegate void d_pause(bool paused);
    public d_pause OnPause;
    public Chaser.d_attack OnPlayerAttacked;

    public delegate void d_gameover(bool win);
    public d_gameover OnGameOver;

    public delegate void d_onExpGained(int oldExp, int newExp, params LevelUpInfo[] levelUps);
    public d_onExpGained OnExpGained;

    public delegate void d_lightsSwitchFlickering(bool flickering);
    public d_lightsSwitchFlickering OnLightsFlicker;

    /// <summary>
    /// The first instance wins; any later GameManager destroys its own object, so Instance keeps
    /// pointing at the original.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        _dungeonGenerator = FindObjectOfType<DungeonGenerator>();
        _player = FindObjectOfType<FirstPersonAIO>();
        _camera = _player.GetComponentInChildren<Camera>();
        _screenShake = _camera.GetComponent<ScreenShake>();

        // The save must be loaded before health and the level-up stats are read from it.
        SaveSystem.LoadGame();
        
        _playerHealth = SaveSystem.saveFile.stats.playerHealth;
        _levelUps = SaveSystem.saveFile.stats.levelUps;
        _doubleRewardLevelUps = SaveSystem.saveFile.stats.doubleRewardLevelUps;

        // Each interval is drawn once here from its range; the routines below only Tick and Reset
        // these timers.
        _randomNoiseTimer = new Timer(Random.Range(20.0f, 40.0f));
        _lightsFlickeringTimer = new Timer(Random.Range(15.0f, 30.0f));
        _electricityOffTimer = new Timer(Random.Range(60.0f, 120.0f));
        _electricityOffDuration = new Timer(Random.Range(10.0f, 20.0f));

        Chaser.Instance.OnPlayerAttacked += PlayerAttacked;
    }

    /// <summary>
    /// Example: with 1 health the attack drops it to 0 and calls Lose, returning before
    /// OnPlayerAttacked fires, so the final hit raises only OnGameOver.
    /// </summary>
    private void PlayerAttacked()
    {
        _playerHealth--;
        if(_playerHealth <= 0)
        {
            Lose();

            return;
        }

        if (OnPlayerAttacked != null)
             OnPlayerAttacked();

    }

    /// <summary>
    /// The list is created on the first registration. Each registration re-reads the level's
    /// environment-lamps flag and applies it with flickerMode false, so a new lamp fades to that
    /// state through its ManagedUpdate and, having no prior state, plays no turn-on sound.
    /// </summary>
    public void AddLamp(Lamp lamp)
    {
        if (_worldLamps == null)
            _worldLamps = new List<Lamp>();

        _worldLamps.Add(lamp);

        _worldLightsOn = LevelLoadGenerated.levelLoadGenerated.EnvironmentLampsOn;
        lamp.Turn(_worldLightsOn, false);
    }

    public void RemoveLamp(Lamp lamp)
    {
        _worldLamps.Remove(lamp);
    }

    public Material GetLevelMaterial(GraphicSettings.materialPairType type)
    {
        // The level's pair is drawn on the first call, so every caller gets the same materials.
        if (!_levelMaterialsRandomized)
        {
            // Integer Random.Range excludes the upper bound, so the index spans 0 to Length - 1.
            GraphicSettings.MaterialPair pair = GraphicSettings.Instance.MaterialPairs[Random.Range(0, GraphicSettings.Instance.MaterialPairs.Length)];
            _randomWallMaterial = pair.Walls;
            _randomFloorMaterial = pair.Floor;
            _levelMaterialsRandomized = true;
        }

        // Any type other than Wall or Floor falls through to null.
        switch (type)
        {
            case GraphicSettings.materialPairType.Wall:
            case GraphicSettings.materialPairType.Floor:
                return type == GraphicSettings.materialPairType.Floor ? _randomFloorMaterial : _randomWallMaterial;
        }

        return null;
    }

    /// <summary>
    /// Toggles rather than sets; OnPause listeners hear the new state before the cursor and time
    /// scale change, and timeScale 0 stops scaled time, which freezes lamp fades and item hover and
    /// spin.
    /// </summary>
    public void Pause()
    {
        _paused = !_paused;

        _screenShake.Shake(-_screenShake.shakeIntensity, _screenShake.shakeDecay);

        if (OnPause != null)
            OnPause(_paused);

        if (_paused)
        {
            LockCursor(false);
            Time.timeScale = 0.0f;
        }
        else
        {
            LockCursor(true);
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Only toggles when the requested state differs, so calling Pause(true) twice leaves the game
    /// paused.
    /// </summary>
    public void Pause(bool pause)
    {
        if (_paused == pause)
            return;

        Pause();
    }

    private void LockCursor(bool lockCursor)
    {
        if(lockCursor)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

    /// <summary>
    /// Saves first so progress survives the scene load; with a generation profile the configuration
    /// after levelIndex supplies the scene name, otherwise the WorldManagement scene is loaded.
    /// </summary>
    public void NextLevel()
    {
        GenerationProfile profile = LevelLoadGenerated.levelLoadGenerated.profile;

        SaveSystem.SaveGame();

        if (profile != null)
            SceneManager.LoadScene(profile.configurations[profile.levelIndex + 1].sceneName);
        else
            SceneManager.LoadScene("WorldManagement");
    }

    /// <summary>
    /// Loads the scene with the highest build index.
    /// </summary>
    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings - 1);
    }

    public void Quit()
    {
        Application.Quit();
    }

    [ContextMenu("WIN")]
    public void Win()
    {
        // Reloads the save so the progress check and the experience below start from the stored
        // values.
        SaveSystem.LoadGame();

        // Experience is granted only the first time this level is beaten, judged against the saved
        // progress index; a level without a generation profile grants none.
        if(LevelLoadGenerated.levelLoadGenerated.profile != null && SaveSystem.saveFile.currentLevel <= LevelLoadGenerated.levelLoadGenerated.profile.configurations[LevelLoadGenerated.levelLoadGenerated.profile.levelIndex].levelSaveSceneIndex)
        {
            percentage percentage = LevelLoadGenerated.levelLoadGenerated.profile.configurations[LevelLoadGenerated.levelLoadGenerated.profile.levelIndex].expPercentage;

            //1 - FIND CURRENT PROPERTIES
            //1.1 - MAX EXP
            int maxIndex = ExperienceTable.GetProgression(ExperienceTable.progressionType.Player).progression.Length - 1;
            int maxExp = ExperienceTable.GetProgression(ExperienceTable.progressionType.Player).progression[maxIndex].experience;

            //1.2 - CURRENT EXP
            int currentExp = SaveSystem.saveFile.playerExp;

            //2 - EXP LEFT UNTIL MAX
            int maxExpDiffrence = maxExp - currentExp;

            //3 - PERCENTAGE EXP GAINED ON LEVEL BEATEN
            int percentageExp = Calculator.LeastBiggerNumber(maxExpDiffrence, Utils.Percentage.GetPercentage(percentage, maxExpDiffrence));

            // The gain is based on the experience still missing to the last progression entry;
            // e.g. a maximum of 1000 and current 400 give 600 as the base for the level's
            // percentage.
            AddExperience(percentageExp);

            // Example: levelSaveSceneIndex 3 with saved currentLevel 3 grants experience and
            // stores 4; replaying finds 4 > 3 and grants nothing.
            SaveSystem.saveFile.currentLevel = LevelLoadGenerated.levelLoadGenerated.profile.configurations[LevelLoadGenerated.levelLoadGenerated.profile.levelIndex].levelSaveSceneIndex + 1;
        }

        SaveSystem.SaveGame();

        // The game-over flag stops Update from pausing or running the ambient routines, and
        // unsubscribing from the chaser keeps later hits from calling Lose after a win.
        _gameOver = true;
        _player.enabled = false;

        Chaser.Instance.OnPlayerAttacked -= PlayerAttacked;

        LockCursor(false);

        if (OnGameOver != null)
            OnGameOver(true);
    }

    /// <summary>
    /// Mirrors the end of Win without touching the save, so a loss leaves experience and progress
    /// as they were.
    /// </summary>
    public void Lose()
    {
        _gameOver = true;
        _player.enabled = false;

        Chaser.Instance.OnPlayerAttacked -= PlayerAttacked;

        LockCursor(false);

        if (OnGameOver != null)
            OnGameOver(false);
    }

    public void AddExperience(int exp)
    {
        var progression = ExperienceTable.GetProgression(ExperienceTable.progressionType.Player).progression;

        //1 - MAX PROPERTIES
        int maxIndex = progression.Length - 1;
        int maxExp = progression[maxIndex].experience;

        //2 - CURRENT PROPERTIES
        int currentLevel = SaveSystem.saveFile.playerLevelUp.newLevel;
        int oldExp = SaveSystem.saveFile.playerExp;
        // Experience is clamped to the last progression entry; e.g. entries 100, 250 and 500 with
        // old 450 plus 200 give 500, not 650.
        int newExp = Mathf.Min(oldExp + exp, maxExp);

        RewardInfo[] rewards = ExperienceTable.GetProgression(ExperienceTable.progressionType.Player).GetLevelUpRewards(currentLevel, newLevel: null);

        List<LevelUpInfo> levelUps = new List<LevelUpInfo>();

        //3 - ONE ENTRY FOR EACH LEVEL REACHED
        while (currentLevel < maxIndex && newExp >= progression[currentLevel].experience)
        {
            LevelUpInfo levelUp = new LevelUpInfo();
            levelUp.previousLevelExp = currentLevel > 0 ? progression[currentLevel - 1].experience : 0;
            levelUp.nextLevelExp = progression[currentLevel].experience;

            currentLevel++;

            levelUp.newLevel = currentLevel;
            levelUp.leveledUp = true;

            // If several rewards share the level just reached, every one is saved but the entry
            // keeps the last.
            for (int i = 0; i < rewards.Length; i++)
            {
                if (rewards[i].level == currentLevel)
                {
                    levelUp.reward = rewards[i];
                    SaveReward(rewards[i]);
                }
            }

            levelUps.Add(levelUp);
        }

        //4 - NO LEVEL UP
        if (levelUps.Count == 0)
        {
            // Without a level-up one entry still describes the current band, so listeners always
            // receive at least one entry.
            LevelUpInfo levelUp = new LevelUpInfo();
            levelUp.previousLevelExp = currentLevel > 0 ? progression[currentLevel - 1].experience : 0;
            levelUp.nextLevelExp = progression[currentLevel].experience;
            levelUp.newLevel = currentLevel;
            levelUp.leveledUp = false;

            levelUps.Add(levelUp);
        }

        // Replaces, rather than appends to, the previous level-up list both in memory and in the
        // save.
        _levelUps = levelUps.ToArray();

        SaveSystem.saveFile.playerExp = newExp;
        SaveSystem.saveFile.playerLevelUp.newLevel = currentLevel;
        SaveSystem.saveFile.stats.levelUps = _levelUps;
        SaveSystem.SaveGame();

        if (OnExpGained != null)
            OnExpGained(oldExp, newExp, _levelUps);
    }

    private void SaveReward(RewardInfo reward)
    {
        SaveSystem.saveFile.rewards.Add(reward);
    }

    /// <summary>
    /// Plays a random noise at the player's position each time the noise timer elapses.
    /// </summary>
    private void RandomNoisesRoutine()
    {
        if (_randomNoiseTimer == null)
            return;

        // Tick returns true when the interval has elapsed; the timer is reset for the next
        // noise.
        if (_randomNoiseTimer.Tick())
        {
            SFXManager.Instance.PlaySfx(AudioSettings.Instance.GetRandomNoise(), _player.transform.position);

            _randomNoiseTimer.Reset();
        }
    }

    /// <summary>
    /// Runs only when lamps exist and the level's lamps are on. Each frame, in priority: an active
    /// power cut, then starting a cut (only outside flicker), then flicker sampling, then flipping
    /// the flicker state when its timer elapses.
    /// </summary>
    private void LightsFlickeringRoutine()
    {
        if (_worldLamps == null || !_worldLightsOn)
            return;

        // During a cut only its duration timer advances; when it elapses the lamps return with
        // flickerMode false, so each fades up and may play its turn-on sound.
        if (_electricityIsOff)
        {
            if (_electricityOffDuration.Tick())
            {
                _electricityIsOff = false;
                _electricityOffTimer.Reset();

                for (int i = 0; i < _worldLamps.Count; i++)
                    _worldLamps[i].Turn(true, false);
            }

            return;
        }

        // The cut turns lamps off without flicker mode, so their intensity fades down at each
        // lamp's turn speed instead of snapping.
        if (!_lightsAreFlickering && _electricityOffTimer.Tick())
        {
            _electricityIsOff = true;
            _electricityOffDuration.Reset();

            for (int i = 0; i < _worldLamps.Count; i++)
                _worldLamps[i].Turn(false, false);

            return;
        }

        if (!_lightsFlickeringTimer.Tick())
        {
            if (_lightsAreFlickering)
            {
                // Perlin noise over elapsed time yields runs of on and off rather than per-frame
                // noise; e.g. speed 6 and 0.5 s since the start sample x = 3.0, and values above
                // 0.5 mean on.
                bool on = Mathf.PerlinNoise((Time.time - _lightsFlickeringStartTime) * _flickeringSpeed, 0.0f) > 0.5f;

                for (int i = 0; i < _worldLamps.Count; i++)
                    _worldLamps[i].Turn(on, true);
            }

            return;
        }

        // Flicker timer elapsed: starting records a start time and a fresh speed, stopping snaps
        // every lamp back on.
        _lightsAreFlickering = !_lightsAreFlickering;
        _lightsFlickeringTimer.Reset();

        if (_lightsAreFlickering)
        {
            _lightsFlickeringStartTime = Time.time;
            _flickeringSpeed = GameplaySettings.Instance.LightsFlickeringSpeed.GetRandom();
        }
        else
        {
            for (int i = 0; i < _worldLamps.Count; i++)
                _worldLamps[i].Turn(true, true);
        }

        if (OnLightsFlicker != null)
            OnLightsFlicker(_lightsAreFlickering);
    }

    /// <summary>
    /// The pause key is ignored after game over, and the ambient routines do not advance while
    /// paused or over.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(_pauseButton) && !_gameOver)
            Pause();

        if (_paused || _gameOver)
            return;

        RandomNoisesRoutine();
        LightsFlickeringRoutine();
    }
}
