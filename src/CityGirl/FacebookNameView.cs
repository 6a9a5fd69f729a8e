/*
 * Shows a social-network user's display name in a UI Text. RequestUserName stores the wanted id
 * and a fallback name, then asks the service for that user's details, but only when logged in and
 * verified. The reply arrives through the injected details signal, which the view listens to while
 * registered. OnUserNameReady ignores replies for any other id, writes the name or the fallback,
 * and raises UserNameReadyEvent with the text shown.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using FB = Facebook.Unity.FB;


namespace TabTale.CityGirl
{
    public class FacebookNameView : GameView
    {
        [Inject]
        public ISocialNetworkService facebookService { get; set; }

        [Inject]
        public SocialNetworkUserDetailsReadySignal userDataReadySignal { get; set; }
        public Text uiName;
        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even when nobody
        /// has subscribed.
        /// </summary>
        public event Action<string> UserNameReadyEvent = s => { };

        protected override void AddListeners()
        {
            base.AddListeners();
            userDataReadySignal.AddListener(OnUserNameReady);
        }

        protected override void RemoveListeners()
        {
            userDataReadySignal.RemoveListener(OnUserNameReady);
            base.RemoveListeners();
        }

        string _id;
        string _defaultName;
        
        private void OnUserNameReady(SocialUserDetails userData)
        {
            // Only the id from the latest RequestUserName counts, so a late reply for an earlier
            // id changes nothing.
            if (userData.id == _id)
            {
                if (!userData.name.IsNullOrEmpty())
                {
                    uiName.text = userData.name;
                }else
                {
                    uiName.text = _defaultName;
                }
                UserNameReadyEvent(uiName.text);
            }
        }

        public void RequestUserName(string id, string defaultName)
        {
            _id = id;
            _defaultName = defaultName;

            // When not logged in, no request is sent and the text keeps its current value.
            if (facebookService.IsLoggedInAndVerified)
            {
                facebookService.RequestUserDetails(id);
            }
        }
    }
}
