/*
 * Holds gameplay tuning values for one settings asset, edited as serialized fields in the Unity
 * inspector and read at runtime through read-only properties. The class passes itself as the type
 * argument to EasySettingsProvider, which ties it to that asset. Most values are passed out
 * unchanged. GetChaserHealth is the one member that derives a number, scaling a base health by
 * level. SelectedLevel is static, so it is shared across the whole game and is not stored in the
 * asset.
 */
using CyviRa.ExperienceSystem;
using CyviRa.Saving;
using CyviRa.Settings;
using CyviRa.Utilities;
using UnityEngine;

[EasySettings(true)]
public class GameplaySettings : EasySettingsProvider<GameplaySettings>
{
	public override void RuntimeInit()
	{
	}

	public uint GetNeededItems(int level)
	{
		return 0;
	}

	/// <summary>
	/// Example: a base of 100 and an extra of 12.5 at level 3 give 100 + RoundToInt(25) = 125.
	/// Mathf.RoundToInt rounds halves to the even integer, so an extra of 2.5 at level 2 adds 2,
	/// not 3. Levels below 1 subtract from the base, and nothing clamps the result.
	/// </summary>
	public int GetChaserHealth(int level)
	{
		// Level 1 has the base health; each following level adds the extra.
		return _chaserBaseHealth + Mathf.RoundToInt(_chaserExtraHealthPerLevel * (level - 1));
	}

	public void SavePlayerExp(int exp)
	{
	}

	public int GetLevelExp(int level, bool lose, bool tutorial)
	{
		return 0;
	}

	public bool TutorialBeaten()
	{
		return false;
	}

	public void BeatTutorial()
	{
	}

	/// <summary>
	/// This is a uint, so the inspector value cannot be negative. ItemsPerLevel is a float, so code
	/// that combines the two must convert between them.
	/// </summary>
	public uint BaseItems
	{
		get
		{
			return _baseItems;
		}
	}

	public float ItemsPerLevel
	{
		get
		{
			return _itemsPerLevel;
		}
	}

	public string LevelsScene
	{
		get
		{
			return _levelsScene;
		}
	}

	public SaveableAssetInt LastLevel
	{
		get
		{
			return _lastLevel;
		}
	}

	public SaveableAssetInt PlayerExp
	{
		get
		{
			return _playerExp;
		}
	}

	public string MainMenu
	{
		get
		{
			return _mainMenu;
		}
	}

	public ExpSystem ExpSystem
	{
		get
		{
			return _expSystem;
		}
	}

	public TimedPattern[] LightFlickeringPatterns
	{
		get
		{
			return _lightFlickeringPatterns;
		}
	}

	public AdvanceRange LightsFlickeringRate
	{
		get
		{
			return _lightsFlickeringRate;
		}
	}

	public AdvanceRange ElectricityOffRate
	{
		get
		{
			return _electricityOffRate;
		}
	}

	public AdvanceRange ElectricityOffDuration
	{
		get
		{
			return _electricityOffDuration;
		}
	}

	public AdvanceRange LightsFlickeringSpeed
	{
		get
		{
			return _lightsFlickeringSpeed;
		}
	}

	public uint PlayerStartingHealth
	{
		get
		{
			return _playerStartingHealth;
		}
	}

	public uint MaxItems
	{
		get
		{
			return _maxItems;
		}
	}

	public string TutorialScene
	{
		get
		{
			return _tutorialScene;
		}
	}

	[SerializeField]
	private int _baseLevelExp;

	[SerializeField]
	private float _expPerLevel;

	[SerializeField]
	private float _loseExpMultiplier;

	[SerializeField]
	private int _tutorialWinExperience;

	[Space]
	[SerializeField]
	private SaveableAssetInt _lastLevel;

	[SerializeField]
	private SaveableAssetInt _playerExp;

	[SerializeField]
	private string _mainMenu;

	[SerializeField]
	private string _levelsScene;

	[SerializeField]
	private string _tutorialScene;

	[SerializeField]
	private string _tutorialSavePath;

	[Space]
	[SerializeField]
	private uint _playerStartingHealth;

	[Space]
	[Tooltip("How many items to collect in the first level")]
	[SerializeField]
	private uint _baseItems;

	[Tooltip("How many items to collect in each following level, \n(needed items = items collected + next level items)")]
	[SerializeField]
	private float _itemsPerLevel;

	[Tooltip("Limit of items an player can have at once")]
	[SerializeField]
	private uint _maxItems;

	[Space]
	[SerializeField]
	private AdvanceRange _lightsFlickeringRate;

	[SerializeField]
	private AdvanceRange _lightsFlickeringSpeed;

	[SerializeField]
	private TimedPattern[] _lightFlickeringPatterns;

	[SerializeField]
	private AdvanceRange _electricityOffRate;

	[SerializeField]
	private AdvanceRange _electricityOffDuration;

	[SerializeField]
	[Space]
	private ExpSystem _expSystem;

	[Space]
	[SerializeField]
	private int _chaserBaseHealth;

	[SerializeField]
	private float _chaserExtraHealthPerLevel;

	/// <summary>
	/// Unity does not serialize static fields. This value starts at 0 each run and keeps whatever
	/// was last assigned across scene loads.
	/// </summary>
	public static int SelectedLevel;
}
