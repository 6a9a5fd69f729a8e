/*
 * Forwards platform authentication results as a signal. Init dispatches at once if the user is
 * already authenticated, then subscribes to the next result.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
    public class SocialServiceEvents
    {
        [Inject]
        public SocialServiceAuthenticateResponseSignal authenticateSignal { get; set; }

        [Inject]
        public ISocialService socialService { get; set; }

        public void Init()
        {

            if (socialService.IsAuthenticated)
            {
                OnAuthenticate(true);
            }
            socialService.onAuthenticateEvent += OnAuthenticate;
        }

        private void OnAuthenticate(bool res)
        {
            // Unsubscribes before dispatching, so each subscription forwards one result.
            socialService.onAuthenticateEvent -= OnAuthenticate;
            authenticateSignal.Dispatch(res, socialService.SocialId);
        }
    }
}
