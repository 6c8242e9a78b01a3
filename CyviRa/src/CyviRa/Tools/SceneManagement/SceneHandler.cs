using UnityEngine.SceneManagement;

namespace CyviRa.Tools.SceneManagement
{
    /// <summary>
    /// Loads the game's scenes: the levels ("Level N"), the one being played again and the main menu.
    /// </summary>
    public static class SceneHandler
    {
        /// <summary>
        /// How many scenes the build holds.
        /// </summary>
        public static int Count()
        {
            return SceneManager.sceneCountInBuildSettings;
        }

        public static void LoadTransitionScene(string sceneName)
        {
            UnityEngine.Time.timeScale = 1f;
            SceneManager.LoadScene(sceneName);
        }

        /// <summary>
        /// Loads "Level N" and carries N as the selected level.
        /// </summary>
        public static void LoadLevel(int level)
        {
            GameplaySettings.SelectedLevel = level;
            LoadTransitionScene($"Level {level}");
        }

        public static void ReloadLevel()
        {
            LoadTransitionScene(SceneManager.GetActiveScene().name);
        }

        public static void QuitLevel()
        {
            LoadTransitionScene(GameplaySettings.Instance.MainMenu);
        }
    }
}
