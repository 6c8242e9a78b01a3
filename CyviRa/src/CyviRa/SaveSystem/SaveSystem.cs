using System.Text.Json;
using UnityEngine;

namespace CyviRa.SaveSystem
{
    /// <summary>
    /// Keeps the save file, and single values by key, as JSON in PlayerPrefs.
    /// </summary>
    public static class SaveSystem
    {
        private const string SaveKey = "SaveFile";
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        private static SaveFile _saveFile;

        /// <summary>
        /// Loaded on first use; LoadGame rereads it from the stored save.
        /// </summary>
        public static SaveFile saveFile
        {
            get
            {
                if (_saveFile == null)
                    LoadGame();
                return _saveFile;
            }
        }

        /// <summary>
        /// Without a stored save, a fresh one starts at level 0 with no experience and the starting
        /// health.
        /// </summary>
        public static void LoadGame()
        {
            if (PlayerPrefs.HasKey(SaveKey))
            {
                _saveFile = JsonSerializer.Deserialize<SaveFile>(PlayerPrefs.GetString(SaveKey), _options);
            }
            else
            {
                _saveFile = new SaveFile();
                _saveFile.stats.playerHealth = (int)GameplaySettings.Instance.PlayerStartingHealth;
            }
        }

        public static void SaveGame()
        {
            PlayerPrefs.SetString(SaveKey, JsonSerializer.Serialize(saveFile, _options));
            PlayerPrefs.Save();
        }

        public static T Load<T>(string key, T defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key), _options) : defaultValue;
        }

        public static void Save<T>(string key, T value)
        {
            PlayerPrefs.SetString(key, JsonSerializer.Serialize(value, _options));
            PlayerPrefs.Save();
        }
    }
}
