/*
 * Shows a price as a label plus a two-state currency icon. SetValue uses a positive Cash cost
 * first, then a positive Diamonds cost, and otherwise shows FREE with the icon hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace TabTale.CityGirl {
    // =======================================================================
    public class PriceUI : MonoBehaviour {
        public Text amountTxt;
        public GoToggle currencyIcon;

        public void SetValue(List<CostData> costs) {
            // The icon is re-shown on every call because the FREE branch hides it. Example: Cash 0
            // and Diamonds 5 shows 5 with the icon on.
            currencyIcon.gameObject.SetActive(true);

            if (CostData.GetCostValue(costs, "Cash") > 0) {
                var amount = CostData.GetCostValue(costs, "Cash");

                var amountTxtString = amount.ToString();
                amountTxt.text = amountTxtString;
                currencyIcon.IsOn = false;
            } else if (CostData.GetCostValue(costs, "Diamonds") > 0) {
                var amountTxtString = CostData.GetCostValue(costs, "Diamonds").ToString();
                amountTxt.text = amountTxtString;
                currencyIcon.IsOn = true;
            } else {
                amountTxt.text = "FREE";
                currencyIcon.gameObject.SetActive(false);
            }
        }
    }
}
