/*
 * Backs the toggle list with GoToggle components in place of Unity UI Toggles, overriding how each
 * item's toggle is found, watched and set.
 */
using System;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// A toggle list whose items are GoToggles (the first in each item's object).
    /// </summary>
    public class GoToggleViewList : ToggleViewList<Component, object, string>
    {
        protected override void WatchToggle(GameObject itemGo, Action<bool> onChange)
        {
            var toggle = itemGo != null ? itemGo.GetComponentInChildren<GoToggle>() : null;
            if (toggle != null)
            {
                toggle.ToggleEvent += t => onChange(t.IsOn);
            }
        }

        protected override void UnwatchToggle(GameObject itemGo)
        {
        }

        protected override void SetToggle(GameObject itemGo, bool on)
        {
            var toggle = itemGo != null ? itemGo.GetComponentInChildren<GoToggle>() : null;
            if (toggle != null)
            {
                // Setting IsOn only shows the matching object and raises no ToggleEvent, so
                // selecting from code never calls back into the list's onChange.
                toggle.IsOn = on;
            }
        }
    }
}
