/*
 * Test view that toggles one garment on the local player avatar on each OnApply call. The avatar
 * is shown under this transform when the view registers. The first Add binds an instance of
 * dressPrefab or, with no prefab, requests a binding for resourceName from the avatar engine, and
 * attaches it. Later calls alternate between detaching and reattaching that same binding.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale
{
    public class DressTest : CityGirl.GameView
    {
        public GameObject dressPrefab;
        public string resourceName = string.Empty;

        private GameObject _dress;
        private bool _active;
        private PlayerAvatar _playerAvatar;
        private IDressupItemBinding _binding;

        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        protected override void OnRegister()
        {
             // Add and Remove use _playerAvatar, so OnApply relies on this having run.
             _playerAvatar = avatarEngine.ShowLocalAvatar(transform);
        }

        private void Remove()
        {
            if (_binding == null)
            {
                return;
            }

            _playerAvatar.Doll.Detach(_binding);
            _active = false;
        }

        private void Add()
        {
            // Once a binding exists it is simply reattached, without a new instance or request.
            if (_binding != null)
            {
                _playerAvatar.Doll.Attach(_binding, AttachmentPoint.EmptyList);
                _active = true;
                return;
            }

            if (_dress == null)
            {
                if (dressPrefab != null)
                {
                    _dress = Instantiate(dressPrefab) as GameObject;
                    DressupItem d = _dress.GetComponent<DressupItem>();
                    _binding = _playerAvatar.Doll.BindItem(d);
                    _playerAvatar.Doll.Attach(_binding, AttachmentPoint.EmptyList);
                    _active = true;
                }
                else if(resourceName != string.Empty)
                {
                    var request = avatarEngine.RequestBinding(_playerAvatar.Doll, this.resourceName);                    
                    // The binding arrives through this listener; until then _binding and _dress
                    // stay null, so calling OnApply again sends another request.
                    request.AddListener((r, b) =>
                    {
                        this._binding = b;
                        if (this._binding != null)
                        {
                            _playerAvatar.Doll.Attach(this._binding, AttachmentPoint.EmptyList); 
                            _active = true;
                        }
                    });
                }
            }
        }

        public void OnApply()
        {
            if(_active)
            {
                Remove();
            }
            else
            {
                Add();
            }
            Debug.Log("apply hairstyle");
        }
    }
    
}
