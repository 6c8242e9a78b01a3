using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyviRa.Input
{
    /// <summary>
    /// Maps the game's actions to keys (set in the scene) and calls the handlers given for an action
    /// when its key is pressed.
    /// </summary>
    public class InputManager : MonoSingleton<InputManager>
    {
        public enum ActionMapType
        {
            UI
        }

        public enum PressType
        {
            Press
        }

        [Serializable]
        public class Keymap
        {
            public ActionMapType actionMap;
            public string action;
            public KeyCode key;
        }

        [SerializeField] private Keymap[] _keymaps;

        private readonly List<KeyValuePair<KeyCode, Action<bool>>> _handlers = new List<KeyValuePair<KeyCode, Action<bool>>>();

        /// <summary>
        /// The handler is called with true each time a key mapped to the action is pressed.
        /// </summary>
        public void SetKeymapping(ActionMapType actionMap, string action, Action<bool> handler, PressType pressType)
        {
            foreach (Keymap keymap in _keymaps)
            {
                if (keymap.actionMap == actionMap && keymap.action == action)
                    _handlers.Add(new KeyValuePair<KeyCode, Action<bool>>(keymap.key, handler));
            }
        }

        /// <summary>
        /// Runs after the frame's Update, so a key that scripts also read themselves is seen by them
        /// first.
        /// </summary>
        private void LateUpdate()
        {
            for (int i = 0; i < _handlers.Count; i++)
            {
                if (UnityEngine.Input.GetKeyDown(_handlers[i].Key))
                    _handlers[i].Value(true);
            }
        }
    }
}
