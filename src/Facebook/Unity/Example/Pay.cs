namespace Facebook.Unity.Example
{
    using UnityEngine;

    /// <summary>
    /// The 'Pay' portion of the sample.
    /// </summary>
    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        /// <summary>
        /// When this method is called, a Facebook web dialog will popup asking for payment information for the charge named payProduct.
        /// This dialog will call back to HandleResult when complete.
        /// See https://developers.facebook.com/docs/reference/javascript/FB.ui/ for more info.
        /// </summary>
        private void CallFBPay()
        {
            // Sends only the product, the "purchaseitem" action and a quantity of 1; the null
            // arguments leave the quantity range, request id, price point and test currency unset.
            FacebookDelegate<IPayResult> callback = this.HandleResult;
            FB.Canvas.Pay(
              product: this.payProduct,
              action: "purchaseitem",
              quantity: 1,
              quantityMin: null,
              quantityMax: null,
              requestId: null,
              pricepointId: null,
              testCurrency: null,
              callback: callback);
        }
    }
}
