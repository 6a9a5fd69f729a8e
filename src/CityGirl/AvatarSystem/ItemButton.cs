/*
 * Lets a UI toggle put one dressup item on an avatar doll and take it off again. On start it finds
 * the DressupItem under itemObject and the AvatarDoll under avatar, binds the item to the doll
 * once, and only then hooks the toggle: switching on attaches the binding, switching off detaches
 * it.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TabTale.CityGirl.AvatarSystem
{
    [RequireComponent(typeof(Toggle))]
    public class ItemButton : MonoBehaviour
    {
        private AvatarDoll _avatarDoll;
        private Toggle _toggle;
        private IDressupItemBinding _itemBinding;
        private DressupItem _item;

        public GameObject itemObject;
        public GameObject avatar;

        void Start()
        {
            InitDressupItem();
        }

        private void InitDressupItem()
        {
            // Any missing piece ends setup early and leaves the toggle with no listener, so
            // clicking it changes nothing on the avatar.
            if (itemObject == null)
            {
                return;
            }

            _item = itemObject.GetComponentInChildren<DressupItem>();

            if (_item == null)
            {
                return;
            }

            if (avatar != null)
            {
                _avatarDoll = avatar.GetComponentInChildren<AvatarDoll>();
            }

            if (_avatarDoll == null)
            {
                return;
            }

            if (_avatarDoll != null)
            {
                _itemBinding = _avatarDoll.BindItem(_item);                

               if (_itemBinding != null)
                {
                    _toggle = GetComponent<Toggle>();
                    // The same binding captured here is reused for every switch, so the item is
                    // bound only once per button however often it is toggled.
                    _toggle.onValueChanged.AddListener((state) =>
                    {
                        if (state)
                        {
                            _avatarDoll.Attach(_itemBinding, AttachmentPoint.EmptyList);
                        }
                        else
                        {                            
                            _avatarDoll.Detach(_itemBinding);
                        }
                    });
                }                
            }
        }
    }
}
