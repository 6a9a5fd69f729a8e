/*
 * Holds a reference to the required Button. The Button property fetches it lazily, so callers can
 * use it even before Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Button))]
    public class SkipButton : MonoBehaviour
    {
        private Image _image;
        private Animator _animator;
        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
        }

        public Button Button
        {
            get
            {
                // Start may not have run yet when another component reads this property.
                if (_button == null)
                    _button = GetComponent<Button>();
                return _button;
            }
        }

        public void Enable()
        {
        }
    }
}
