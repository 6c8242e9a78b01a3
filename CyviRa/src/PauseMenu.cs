/*
 * Toggles the pause container on the UI "Pause" press and fires the open or close event; no toggle
 * happens once the game is over.
 */
using UnityEngine;
using UnityEngine.Events;
using CyviRa.Input;
using CyviRa.Tools.SceneManagement;
using TMPro;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject _container;
    [SerializeField] private UnityEvent _onOpen;
    [SerializeField] private UnityEvent _onClose;

    void Start()
    {
        InputManager.Instance.SetKeymapping(InputManager.ActionMapType.UI, "Pause", OnPause, InputManager.PressType.Press);
    }

    private void OnPause(bool pause)
    {
        // Only presses count; releases arrive as false.
        if (pause == false || GameManager.Instance.GameOver)
            return;

        // The next state is the inverse of activeInHierarchy, so Continue, which passes true,
        // closes an open menu.
        bool open = _container.activeInHierarchy == false;

        _container.SetActive(open);

        if (open == true)
            _onOpen.Invoke();
        else
            _onClose.Invoke();
    }

    public void Continue()
    {
        OnPause(true);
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
