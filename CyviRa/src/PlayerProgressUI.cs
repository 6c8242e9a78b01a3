/*
 * Writes the saved player level into every assigned label at start and again whenever Refresh is
 * called.
 */
using UnityEngine;
using CyviRa.SaveSystem;
using TMPro;

public class PlayerProgressUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI[] _playerExpLevel;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        int level = SaveSystem.saveFile.playerLevelUp.newLevel;

        foreach (var item in _playerExpLevel)
        {
            item.text = level.ToString();
        }
    }
}
