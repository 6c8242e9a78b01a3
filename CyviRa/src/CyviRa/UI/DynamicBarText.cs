/*
 * Shows a bar's value and maximum as text, refreshed once at start and on each visual change,
 * though it prints the target value rather than the animated one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyviRa.UI
{
    public class DynamicBarText : MonoBehaviour
    {
        [SerializeField] private DynamicBarBase _bar;
        [SerializeField] private Text _currentValue;
        [SerializeField] private Text _maxValue;

        // Methods
        private void Start()
        {
            _bar.OnVisualChanged += Refresh;
            Refresh();
        }
        private void Refresh()
        {
            _currentValue.text = _bar.Value.ToString();
            _maxValue.text = _bar.MaxValue.ToString();
        }
    }
}
