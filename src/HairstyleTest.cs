/*
 * Test view that toggles a hairstyle on the engine's local player avatar on each OnApply call. Add
 * uses hairPrefab when set, otherwise requests a binding for resourceName. Remove detaches the
 * stored binding.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale
{
    public class HairstyleTest : CityGirl.GameView
    {
        public GameObject hairPrefab;
        public string resourceName = string.Empty;

        private bool _active;
        private IDressupItemBinding _binding;

        [Inject]
        public IAvatarEngine avatarEngine { get; set; }

        private void Remove()
        {
            if (_binding == null)
            {
                return;
            }

            // The local player avatar is looked up from the engine on every call rather than
            // stored.
            avatarEngine.LocalPlayerAvatar.Doll.Detach(_binding);
            _active = false;
        }

        private void Add()
        {
            if (hairPrefab != null)
            {
                // A new prefab instance is created on every Add, but the first binding is kept and
                // reattached, so later instances are not bound.
                GameObject hair = Instantiate(hairPrefab) as GameObject;
                if (hair != null)
                {
                    DressupItem d = hair.GetComponent<DressupItem>();
                    if (d != null)
                    {
                        if (_binding == null)
                        {
                            _binding = avatarEngine.LocalPlayerAvatar.Doll.BindItem(d);
                        }

                        if (_binding != null)
                        {
                            avatarEngine.LocalPlayerAvatar.Doll.Attach(_binding, AttachmentPoint.EmptyList);
                            _active = true;
                        }
                    }
                }
            }
            else if (resourceName != string.Empty)
            {
                var request = avatarEngine.RequestBinding(avatarEngine.LocalPlayerAvatar.Doll, this.resourceName);
                // Every Add on this path sends a new request, and _binding takes whatever arrives;
                // a null result leaves the hair off and _active false.
                request.AddListener((r, b) =>
                {
                    this._binding = b;
                    if (this._binding != null)
                    {
                        avatarEngine.LocalPlayerAvatar.Doll.Attach(this._binding, AttachmentPoint.EmptyList);
                        _active = true;
                    }
                });
            }
        }

        public void OnApply()
        {
            if (_active)
            {
                Remove();
            }
            else
            {
                Add();
            }
            Debug.Log("app ly hairstyle");
        }
    }
}
