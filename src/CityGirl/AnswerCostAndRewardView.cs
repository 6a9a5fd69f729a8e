/*
 * Answer view that shows a text body plus optional cost and reward boxes, together with the data
 * type that feeds it. Each box is activated and filled only when its part of the data is non-null,
 * and hidden otherwise. The data constructors all pass the same "Conversation/AnswerCostAndReward"
 * string to the base and differ only in how the cost is given.
 */
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class AnswerCostAndRewardView : AnswerBaseView
    {
        public Text bodyTxt;

        public RewardBoxView reward;
        public CostBoxView cost;

        public override void SetData(AnswerBaseData data)
        {
            base.SetData(data);

            // Expects AnswerCostAndRewardData; with any other type castedData is null and reading
            // its text throws.
            var castedData = data as AnswerCostAndRewardData;

            bodyTxt.text = castedData.text;

            if (castedData.reward != null)
            {
                reward.gameObject.SetActive(true);
                reward.SetData(castedData.reward);
            }
            else
            {
                reward.gameObject.SetActive(false);
            }

            if (castedData.cost != null)
            {
                cost.gameObject.SetActive(true);
                cost.SetData(castedData.cost);
            }
            else
            {
                cost.gameObject.SetActive(false);
            }

        }
    }

    public class AnswerCostAndRewardData : AnswerBaseData
    {
        public string text;
        public CostData cost;
        public RewardItemData reward;

        /// <summary>
        /// An integer cost becomes an Energy cost, e.g. energyCost 3 gives CostData("Energy", 3).
        /// </summary>
        public AnswerCostAndRewardData(string id, string text, int energyCost, string type, RewardItemData reward=null)
            : base(id, "Conversation/AnswerCostAndReward", type)
        {
            this.text = text;
            this.reward = reward;
            this.cost = new CostData("Energy", energyCost);
        }

        public AnswerCostAndRewardData(string id, string text, CostData cost, string type, RewardItemData reward = null)
            : base(id, "Conversation/AnswerCostAndReward", type)
        {
            this.text = text;
            this.reward = reward;
            this.cost = cost;
        }

        /// <summary>
        /// Text-only answer: with cost and reward null, SetData hides both boxes.
        /// </summary>
        public AnswerCostAndRewardData(string id, string text, string type)
            : base(id, "Conversation/AnswerCostAndReward", type)
        {
            this.text = text;
            this.reward = null;
            this.cost = null;
        }
    }
}
