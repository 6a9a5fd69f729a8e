/*
 * Extends the Facebook login button so that the base class's before- and after-login UI updates
 * also swap two GameObjects: afterLoginUI is shown only after login, and beforeLoginUI only before
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
    public class AddGirlFacebookLoginButton : FacebookLoginButton
    {
        public GameObject afterLoginUI;
        public GameObject beforeLoginUI;


        protected override void UpdateUIAfterLogin()
        {
            base.UpdateUIAfterLogin();

            afterLoginUI.SetActive(true);
            beforeLoginUI.SetActive(false);
        }

        protected override void UpdateUIBeforeLogin()
        {
            base.UpdateUIBeforeLogin();
            afterLoginUI.SetActive(false);
            beforeLoginUI.SetActive(true);

        }
    }
}
