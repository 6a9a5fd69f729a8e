/*
 * Base for analytics commands: RecordEvent hands a built GameEvent to the injected DeltaDNA
 * provider, and GetTransactionServer names the store for transaction events.
 */
using DeltaDNA;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using UnityEngine;

namespace TabTale.CityGirl
{

    public class DeltaDNABaseCommand : Command
    {
        [Inject]
        public CityGirlDeltaDNAProvider deltaDNA { get; set; }

        public void RecordEvent(GameEvent eventParams)
        {
            // A provider without its player state model has not had its own dependencies injected
            // yet, so it is injected on first use before recording.
            if (deltaDNA.playerStateModel == null)
            {
                injectionBinder.injector.Inject(deltaDNA);
            }

            deltaDNA.RecordEvent(eventParams);
        }

        protected string GetTransactionServer()
        {
            string retVal = "APPLE";

            // Android reports "GOOGLE", and every other platform, the editor included, keeps
            // "APPLE".
            if (Application.platform == RuntimePlatform.Android)
            {
                retVal = "GOOGLE";
            }

            return retVal;
        }
    }
}
