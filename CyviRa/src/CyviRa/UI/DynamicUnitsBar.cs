/*
 * Draws the bar as a row of discrete units, each showing either a fill object or an empty object.
 * The serialized template is the first unit, and more are cloned from it as the maximum grows.
 * Units beyond the count are hidden rather than destroyed. On each visual change, units up to the
 * animated value show filled.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyviRa.UI
{
    public class DynamicUnitsBar : DynamicBarBase
    {
        [Space]
        [Header("Units Settings")]
        [SerializeField] private float _unitsPerValue;
        [SerializeField] private Unit _unitTemplate;

        // Values
        private List<Unit> _units = new List<Unit>();

        // Methods
        private void OnEnable()
        {
            RefreshUnits();
        }
        protected override void InternalInit()
        {
            base.InternalInit();
            // The template itself becomes unit zero, so its scene objects serve as the first unit.
            _units.Add(_unitTemplate);
        }
        private int ValueToUnits(float value)
        {
            // Units are counted from the minimum and rounded down; with min 0 and 2 units per
            // value, a value of 3.7 gives floor(7.4) = 7.
            return Mathf.FloorToInt((value - _minValue) * _unitsPerValue);
        }

        [ContextMenu("Refresh")]
        private void RefreshUnits()
        {
            // Enable resets every unit to empty, and the OnVisualChange call below then refills
            // the right ones.
            int count = ValueToUnits(_maxValue);
            while (_units.Count < count)
                _units.Add(_unitTemplate.Copy());
            for (int i = 0; i < _units.Count; i++)
                _units[i].Enable(i < count);
            OnVisualChange();
        }

        protected override void InternalSetMinValue(float newValue)
        {
            base.InternalSetMinValue(newValue);
            RefreshUnits();
        }
        protected override void InternalSetMaxValue(float newValue)
        {
            base.InternalSetMaxValue(newValue);
            RefreshUnits();
        }
        protected override void OnVisualChange()
        {
            base.OnVisualChange();
            // Min guards against having fewer units than the maximum calls for, as when Init runs
            // in Awake before OnEnable has cloned them.
            int count = Mathf.Min(ValueToUnits(_maxValue), _units.Count);
            int filled = ValueToUnits(_visualValue);
            for (int i = 0; i < count; i++)
                _units[i].FillUnit(i < filled);
        }
        #region Internal Class Unit
        [System.Serializable]
        public class Unit
        {
            [SerializeField] private GameObject _fill;
            [SerializeField] private GameObject _empty;

            public GameObject Fill { get { return _fill; } }
            public GameObject Empty { get { return _empty; } }
            public void FillUnit(bool fill)
            {
                _fill.SetActive(fill);
                _empty.SetActive(!fill);
            }
            /// <summary>
            /// An enabled unit shows as empty until it is filled; a disabled one shows nothing.
            /// </summary>
            public void Enable(bool enable)
            {
                _fill.SetActive(false);
                _empty.SetActive(enable);
            }
            /// <summary>
            /// A new unit made of copies of this one's objects, placed beside them.
            /// </summary>
            public Unit Copy()
            {
                return new Unit { _fill = Instantiate(_fill, _fill.transform.parent), _empty = Instantiate(_empty, _empty.transform.parent) };
            }
        }
        #endregion


    }
}
