/*
 * On Start, waits delay seconds and then dispatches ShowLocationSignal with the "sceneTransitions"
 * location name.
 */
using System.Collections;
using TabTale.CityGirl;
using UnityEngine;

namespace TabTale
{
    using Monetization;

    public class ShowLocation : GameView
    {
        private const string location = "sceneTransitions";

        /// <summary>
        /// In seconds; WaitForSeconds uses scaled time, so a time scale of zero holds the dispatch
        /// back.
        /// </summary>
        public float delay = 1;

        [Inject]
        public ShowLocationSignal showLocationSignal { get; set; }

        protected override void Start()
        {
            base.Start();

            StartCoroutine(Show(location));
        }

        IEnumerator Show(string location)
        {
            yield return new WaitForSeconds(delay);
            showLocationSignal.Dispatch(location);
        }
    }
}
