/*
 * Answer view that also shows a numeric amount, hiding the amount object when the data has none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class AnswerAmountView : AnswerBaseView
    {
        public GameObject amountGo;
        public Text amountTxt;

        public override void SetData(AnswerBaseData data)
        {
            base.SetData(data);

            // Without both UI references, the data is still stored but nothing is shown.
            if (amountGo == null || amountTxt == null)
                return;

            var castedData = data as AnswerAmountData;

            // An amount of -1, or data of another answer type, hides the amount object.
            if (castedData == null || castedData.amount == -1)
            {
                amountGo.SetActive(false);
            }
            else
            {
                amountTxt.text = castedData.amount.ToString();
            }
        }

    }
}
