using System.Collections.Generic;
using UnityEngine;


namespace CyviRa.UI
{
    /// <summary>
    /// Shows the value as a row of units, each one either filled or empty.
    /// </summary>
    public class DynamicUnitsBar : DynamicBarBase
    {
        [Space]
        [Header("Units Settings")]
        [SerializeField] private float _unitsPerValue;
        /// <summary>
        /// Template unit that the other units are built from.
        /// </summary>
        [SerializeField] private Unit _unitTemplate;

        // Values
        private List<Unit> _units = new List<Unit>();

        // Methods
        private void OnEnable()
        {
            // Units are refreshed each time the object is enabled, so the row matches the range
            // set while it was inactive.
            RefreshUnits();
        }
        protected override void InternalInit()
        {
            base.InternalInit();
        }
        private int ValueToUnits(float value)
        {
            return 0;
        }

        /// <summary>
        /// Also callable from the component's context menu in the inspector, outside play mode.
        /// </summary>
        [ContextMenu("Refresh")]
        private void RefreshUnits()
        { }

        /// <summary>
        /// Changing either bound changes how many units are needed.
        /// </summary>
        protected override void InternalSetMinValue(float newValue)
        { }
        protected override void InternalSetMaxValue(float newValue)
        { }
        protected override void OnVisualChange()
        { }
        #region Internal Class Unit
        [System.Serializable]
        public class Unit
        {
            /// <summary>
            /// Shown when the unit counts as filled.
            /// </summary>
            [SerializeField] private GameObject _fill;
            /// <summary>
            /// Shown when the unit counts as empty.
            /// </summary>
            [SerializeField] private GameObject _empty;

            public GameObject Fill { get { return null; } }
            public GameObject Empty { get { return null; } }
            public void FillUnit(bool fill)
            { }
            public void Enable(bool enable)
            { }
        }
        #endregion


    }
}
