/*
 * Tracks a horizontal span between two marker transforms. UpdatePositions caches their midpoint
 * and their signed x-distance, so the values are stale until it is called again.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class Screen : MonoBehaviour
    {
        public Transform left;
        public Transform right;
        public Vector3 center;
        public float width;

        public void UpdatePositions()
        {
            center = (right.position + left.position) * 0.5f;
            this.width = right.position.x - left.position.x;
        }
    }
}
