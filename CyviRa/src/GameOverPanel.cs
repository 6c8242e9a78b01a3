/*
 * Listens to the game manager's game-over and experience events, shows the win or lose panel and,
 * after a delay, hands the experience figures to the popup. Its public methods back the
 * end-of-level buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyviRa.Tools.SceneManagement;
using TMPro;

public class GameOverPanel : MonoBehaviour
{
    [SerializeField] private GameObject _winPanel;
    [SerializeField] private GameObject _losePanel;
    [SerializeField] private TextMeshProUGUI _levelNumber;
    [SerializeField] private ExpPopup _expPanel;

    [Header("Done in Seconds:")]
    [Space]
    [SerializeField] private float _adsDelay = 5.0f;
    [SerializeField] private float _expDelay = 1.5f;

    void Start()
    {
        GameManager.Instance.OnGameOver += OnGameOver;
        GameManager.Instance.OnExpGained += OnExpGained;
    }

    private void OnExpGained(int oldExp, int newExp, params GameManager.LevelUpInfo[] levelUps)
    {
        StartCoroutine(expRoutine(oldExp, newExp, levelUps));
    }

    /// <summary>
    /// Waits in real time, so the popup still appears after _expDelay seconds even when
    /// Time.timeScale is zero.
    /// </summary>
    IEnumerator expRoutine(int oldExp, int newExp, params GameManager.LevelUpInfo[] levelUps)
    {
        yield return new WaitForSecondsRealtime(_expDelay);

        _expPanel.Setup(oldExp, newExp, levelUps);
    }

    private void OnGameOver(bool win)
    {
        _winPanel.SetActive(win);
        _losePanel.SetActive(!win);

        StartCoroutine(gameOverRoutine(win));
    }

    public void PlayLevelUpSound()
    {
        SFXManager.Instance.PlaySfx(AudioSettings.Instance.LevelUpSound);
    }

    IEnumerator gameOverRoutine(bool win)
    {
        // The level label is only written on a win.
        if (win)
            _levelNumber.text = GameplaySettings.SelectedLevel + " Completed";

        yield return new WaitForSeconds(_adsDelay);
    }

    public void Continue()
    {
        // Wraps to level 1 once the next number reaches the scene count; with 5 scenes and level 4
        // selected, 5 >= 5 gives 1.
        int nextLevelNr = GameplaySettings.SelectedLevel + 1;

        if (nextLevelNr >= SceneHandler.Count())
            nextLevelNr = 1;

        SceneHandler.LoadLevel(nextLevelNr);
    }

    public void Restart()
    {
        SceneHandler.ReloadLevel();
    }

    public void Quit()
    {
        SceneHandler.QuitLevel();
    }
}
