using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    /// <summary>
    /// Toggle that pushes one reward item to all of its reward boxes.
    /// </summary>
    public class GoRewardToggle : GoToggle
    {
        public RewardBoxView[] rewards;

        void Awake()
        {
            // An empty array is filled from this object and its active children.
            if (rewards.Length == 0) rewards = gameObject.GetComponentsInChildren<RewardBoxView>();
        }

        public void SetData(RewardItemData data)
        {
            foreach (var reward in rewards)
            {
                reward.SetData(data);
            }
        }
    }
}
