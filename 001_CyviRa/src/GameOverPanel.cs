using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyviRa.Systems;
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
        GameManager.onGameOver += OnGameOver;
        GameManager.onExpGained += OnExpGained;
    }

    /// <summary>
    /// Subscribed in Start and never removed; each call starts a coroutine on this object, so it
    /// must be active when the event fires.
    /// </summary>
    private void OnExpGained(int oldExp, int newExp, params GameManager.LevelUpInfo[] levelUps)
    {
        StartCoroutine(expRoutine(oldExp, newExp, levelUps));
    }

    IEnumerator expRoutine(int oldExp, int newExp, params GameManager.LevelUpInfo[] levelUps)
    {
        // Uses unscaled time, so the experience panel still appears if the game is paused or time
        // scale is zero at game end.
        yield return new WaitForSecondsRealtime(_expDelay);

        _expPanel.Setup(oldExp, newExp, levelUps);
    }

    private void OnGameOver(bool win)
    {
        StartCoroutine(gameOverRoutine());
    }

    public void PlayLevelUpSound()
    {
        AudioManager.PlayNamed(AudioManager.namedAudio.levelUp);
    }

    IEnumerator gameOverRoutine()
    {
        _levelNumber.text = GameManager.Instance.level.levelNr + " " + LanguageUtility.GetText("Completed");

        // Scaled wait: with time scale zero this never finishes, though nothing follows it yet.
        yield return new WaitForSeconds(_adsDelay);
    }

    public void Continue()
    {
        int nextLevelNr = GameManager.Instance.LevelNr + 1;

        // Falls back to level 1 when the next level is not playable, e.g. after finishing the last
        // one.
        if (SaveManager.Instance.localSave.GetLevel(nextLevelNr).IsPlayable() == false)
            nextLevelNr = 1;

        SceneLoader.Instance.LoadLevel(nextLevelNr);
    }

    public void Restart()
    {
        SceneLoader.Instance.ReloadLevel();
    }

    public void Quit()
    {
        SceneLoader.Instance.QuitLevel();
    }
}
