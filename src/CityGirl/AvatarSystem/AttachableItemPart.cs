/*
 * Puts a copy of an item part on an avatar connection point. Attach clones the original root and
 * parents the copy there. Detach moves the copy back under the parent it had right after cloning,
 * then destroys it.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public class AttachableItemPart
    {
        private Transform _connectionPoint;
        private Transform _originalRoot;
        private Transform _newRoot;
        private Transform _oldParent;

        public AttachableItemPart(Transform connectionPoint, Transform originalRoot)
        {
            _connectionPoint = connectionPoint;
            _originalRoot = originalRoot;
        }

        public Transform ConnectionPoint
        {
            get { return _connectionPoint; }
        }

        public string Name
        {
            // Once Attach has run, the clone's name is used instead of the original's.
            get { return _newRoot != null ? _newRoot.gameObject.name : _originalRoot.gameObject.name; }
        }

        public void Attach()
        {
            _newRoot = _originalRoot.Clone(true);
            _oldParent = _newRoot.parent;
            // Because worldPositionStays is false, the copy keeps its local position, rotation and
            // scale, now measured from the connection point.
            _newRoot.SetParent(ConnectionPoint, false);
        }

        public void Detach()
        {
            if (_newRoot != null)
            {
                _newRoot.SetParent(_oldParent, false);
                GameObject.DestroyObject(_newRoot.gameObject);
            }
        }
    }
}
