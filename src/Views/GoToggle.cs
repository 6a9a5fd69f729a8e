using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale
{
    /// <summary>
    /// A toggle that shows one of two objects: onObject while on, offObject while off. A click (when
    /// interactable) flips it and raises ToggleEvent; setting IsOn from code raises nothing.
    /// </summary>
    public class GoToggle : MonoBehaviour, IPointerClickHandler
    {
        public GameObject onObject;
        public GameObject offObject;
        public bool interactable = true;

        [SerializeField]
        private bool _isOn;

        public event Action<GoToggle> ToggleEvent = t => { };

        public bool IsOn
        {
            get { return _isOn; }
            set
            {
                _isOn = value;
                Show();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable)
            {
                return;
            }
            IsOn = !IsOn;
            ToggleEvent(this);
        }

        private void Show()
        {
            if (onObject != null)
            {
                onObject.SetActive(_isOn);
            }
            if (offObject != null)
            {
                offObject.SetActive(!_isOn);
            }
        }
    }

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
                toggle.IsOn = on;
            }
        }
    }
}
