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

        private void OnEnable()
        {
            Show();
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
}
