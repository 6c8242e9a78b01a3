/*
 * Lets the player step through level numbers, shows the choice, and saves it under "Current
 * Level". Play starts the chosen level through a transition into a scene named "Level N".
 */
using CyviRa.SaveSystem;
using CyviRa.Tools.SceneManagement;
using TMPro;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _selectedLevelText = default;
    private int _selectedLevel = default;

    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        // When nothing is saved this yields the first level.
        _selectedLevel = SaveSystem.Load<int>("Current Level", 1);

        _selectedLevelText.text = $"{_selectedLevel}";
    }

    public void NextLevel(bool next)
    {
        var levelCount = SceneHandler.Count();

        if(next)
        {
            // The upper bound is Count() - 1, so with 5 scenes the highest selectable level is 4.
            // The lower bound below stops at 1.
            if(_selectedLevel >= levelCount - 1) return;
            _selectedLevel++;
        }
        else
        {
            if(_selectedLevel <= 1) return;
            _selectedLevel--;
        }

        _selectedLevelText.text = $"{_selectedLevel}";

        SaveSystem.Save("Current Level", _selectedLevel);
    }

    public void Play()
    {
        var level = $"Level {_selectedLevel}";

        // The selection is stored for gameplay code before the scene load begins.
        GameplaySettings.SelectedLevel = _selectedLevel;

        SceneHandler.LoadTransitionScene(level);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
