using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TalneRex;

namespace TalneRex.UI
{
    /// <summary>
    /// This class extends Unity's Toggle group to add change event functionality
    /// </summary>
    public class BetterToggleGroup : ToggleGroup {
        protected override void Start () {
        	base.Start();
            // Init runs only after the base group has started, and only when initOnStart is set.
            if (initOnStart)
                Init();
        }
        public bool initOnStart;

        // The group's toggles that are multi image toggles.
        public List<MultiImageToggle> _toggle => m_Toggles.OfType<MultiImageToggle>().ToList();

        public void Init()
        {
        }

        public void AddToggle(Toggle inToggle)
        {
        }

        public void RemoveToggle(Toggle inToggle)
        {
        }

        /// <summary>
        /// Returns the first active toggle in the group
        /// </summary>
        /// <returns>
        /// Toggle
        /// </returns>
        public Toggle Active() {
            IEnumerable<Toggle> active = ActiveToggles();
            if(active == null)
                return null;

            Toggle[] toggles = new Toggle[2];
            // Only the first active toggle is read; any exception while enumerating is swallowed
            // and the method returns null.
            try
            {
                using(IEnumerator<Toggle> enumerator = active.GetEnumerator())
                {
                    if(enumerator.MoveNext())
                        toggles[0] = enumerator.Current;
                }
            }
            catch
            {
                //Do nothing
            }
            if (toggles[0] != null)
                return toggles[0];
            return null;
        }

        /// <summary>
        /// Handler for a new Active Toggle
        /// </summary>
        /// <param name="newactive">
        /// Toggle
        /// </param>
        public virtual void DoOnChange(Toggle newactive)
        {
            if(_onChange != null)
                _onChange(newactive);
        }

        public void ToggleOnChanged(bool inSelected)
        {
            // The bool is ignored; subscribers get the current first active toggle, which is null
            // when none is on.
            DoOnChange(Active());
        }

        public delegate void ChangedEventHandler(Toggle newActive);
        private ChangedEventHandler _onChange;
        public event ChangedEventHandler OnChange
        {
            add
            {
                _onChange = (ChangedEventHandler)Delegate.Combine(_onChange, value);
            }
            remove
            {
                // Removing the last handler leaves _onChange null, which DoOnChange checks before
                // invoking.
                _onChange = (ChangedEventHandler)Delegate.Remove(_onChange, value);
            }
        }
    }
}
