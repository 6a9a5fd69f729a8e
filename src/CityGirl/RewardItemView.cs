using System;
using System.Collections;
using UnityEngine;

namespace TabTale.CityGirl
{
    /// <summary>
    /// A reward pickup that flies to its collect target (a point in its parent's space) and then
    /// reports itself collected. A pickup whose reward is still pending carries its pending id;
    /// otherwise PendingId is -1 and the receiver adds Amount itself.
    /// </summary>
    public class RewardItemView : MonoBehaviour
    {
        /// <summary>
        /// Seconds of the flight.
        /// </summary>
        public float flyTime = 0.6f;

        private Vector3 _target;

        public event Action<RewardItemView> OnCollectCompleteEvent = r => { };

        public int Amount { get; private set; }

        public string Type { get; private set; }

        public int PendingId { get; private set; }

        public void Init(Vector3 collectTarget, RewardItemData data)
        {
            Init(collectTarget, data.value, data.type);
            PendingId = data.pendingId;
        }

        public void Init(Vector3 collectTarget, int amount, string type)
        {
            _target = collectTarget;
            Amount = amount;
            Type = type;
            PendingId = -1;
        }

        public void DoCollectAnim()
        {
            StopAllAnims();
            StartCoroutine(Fly());
        }

        public void StopAllAnims()
        {
            StopAllCoroutines();
        }

        private IEnumerator Fly()
        {
            Vector3 start = transform.localPosition;
            float elapsed = 0f;
            while (elapsed < flyTime)
            {
                yield return null;
                elapsed += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(start, _target, Mathf.Clamp01(elapsed / flyTime));
            }
            transform.localPosition = _target;
            OnCollectCompleteEvent(this);
        }
    }
}
