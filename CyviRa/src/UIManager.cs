/*
 * Mirrors gameplay state into the HUD by subscribing in Start to game manager, player and subtitle
 * events: the health bar, the pickup counter, the gun's magazine and reserve ammo, and subtitle
 * text. It exposes itself through a static instance set in Awake, starts the music track in Start
 * and stops it on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CyviRa.UI;
using CyviRa.Input;
using CyviRa.Systems;
using TMPro;
using Crosstales.RTVoice.Model;
using DG.Tweening;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach it from their Start; a later instance replaces
    /// an earlier one.
    /// </summary>
    private static UIManager _instance;

    [SerializeField] private DynamicBarBase _healthbar;
    [SerializeField] private TextMeshProUGUI _pickItemsText;
    [SerializeField, Tooltip("Format with {0} collected and {1} total")] private string _pickItemTextFormat;
    [SerializeField] private UnityEvent _onItemPicked;

    [Header("Subtitles")]
    [Space]
    [SerializeField] private TextMeshProUGUI _subtitles;
    [SerializeField] private SubtitlesEvent _onSubtitles;

    [Header("Gun")]
    [Space]
    [SerializeField] private GameObject _gunUI;
    [SerializeField] private TextMeshProUGUI _mag, _ammo;

    public static UIManager Instance => _instance;

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Health is always reread from the game manager.
        GameManager.Instance.OnPlayerAttacked += RefreshHealth;
        GameManager.Instance.OnGameOver += win => RefreshHealth();

        SubtitlesManager.onSubtitles += OnSubtitles;

        _healthbar.MinValue = 0;
        // The bar runs from 0 to the configured starting health, so PlayerHealth is shown against
        // that maximum.
        _healthbar.MaxValue = GameplaySettings.Instance.PlayerStartingHealth;
        RefreshHealth();

        Player.Instance.OnPickWeapon += OnPickWeapon;
        Player.Instance.OnConsumeAmmo += OnConsumeAmmo;

        // Shows the initial count, e.g. 0 of ItemsNeeded, before any pickup.
        ItemPicked(Player.Instance.collectedItems);

        MusicManager.Instance.PlayTrack(true);
    }

    private void OnDestroy()
    {
        // The subtitle event is static, so it would keep a reference to this object unless it is
        // removed here.
        SubtitlesManager.onSubtitles -= OnSubtitles;
        MusicManager.Instance.PlayTrack(false);
    }

    private void OnSubtitles(Wrapper wrapper)
    {
        // Both content types take the same path; only TTS also enables the subtitle label.
        if ( wrapper.Type == Wrapper.ContentType.TTS)
        {
            _subtitles.enabled = true;

            string[] speechTextArray = SubtitlesManager.Instance.GetSpeechTextArray(wrapper.Text);

            speakCurrentWordMethod(wrapper, speechTextArray, 0);
        }
        else
        {
            string[] speechTextArray = SubtitlesManager.Instance.GetSpeechTextArray(wrapper.Text);

            speakCurrentWordMethod(wrapper, speechTextArray, 0);
        }
    }

    private void speakCurrentWordMethod(Wrapper wrapper, string[] speechTextArray, int wordIndex)
    {
        // Each entry overwrites the label, so it ends up showing the last string in MarkedText.
        foreach (string s in SubtitlesManager.Instance.MarkedText)
        {
            _subtitles.text = s;
        }
    }

    private void RefreshHealth()
    {
        _healthbar.Value = GameManager.Instance.PlayerHealth;
    }

    private void OnPickWeapon(Player.weaponType type, int ammo)
    {
        // The gun panel is hidden only for the none weapon type.
        _gunUI.SetActive(type != Player.weaponType.None);
        RefreshWeapons();
    }

    private void OnConsumeAmmo(int amount)
    {
        RefreshWeapons();
    }

    /// <summary>
    /// Shows the rounds in the current weapon's magazine and the player's reserve.
    /// </summary>
    public void RefreshWeapons()
    {
        _mag.text = Player.Instance.CurrentWeapon.CurrentMagAmmo.ToString();
        _ammo.text = Player.Instance.Ammo.ToString();
    }

    public void ItemPicked(int collected, int total)
    {
        // With a format such as "{0}/{1}", 3 collected of 5 gives "3/5"; the event then lets
        // listeners react to the pickup.
        _pickItemsText.text = string.Format(_pickItemTextFormat, collected, total);

        _onItemPicked?.Invoke();
    }

    public void ItemPicked(int collected)
    {
        ItemPicked(collected, DungeonGenerator.Instance.ItemsNeeded);
    }

    [System.Serializable]
    public class SubtitlesEvent : UnityEvent<string> { }
}
