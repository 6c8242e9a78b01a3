using UnityEngine;
using CyviRa.Systems;
using TMPro;

public class PlayerProgressUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI[] _playerExpLevel;

    void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Writes the same level to every label; an empty array just does nothing.
    /// </summary>
    public void Refresh()
    {
        int level = SaveManager.Instance.localSave.GetPlayerProgress().GetLevel();

        foreach (var item in _playerExpLevel)
        {
            item.text = level.ToString();
        }
    }
}
