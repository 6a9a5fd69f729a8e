/*
 * Requests the "OpenIAP" engagement from DeltaDNA and stores each returned parameter in the engage
 * model as a string, echoing it to the debug loading view. The command retains itself while the
 * request is open. It is released when the response arrives or when a model-sync relogin starts,
 * whichever comes first.
 */
using System.Collections.Generic;
using DeltaDNA;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
    class DeltaDNAEngageCommand : DeltaDNABaseCommand
    {
        [Inject]
        public ModelSyncReloginStartSignal modelSyncReloginStartSignal { get; set; }

        [Inject]
        public DeltaDNAEngageModel deltaDNAEngageModel { get; set; }

        public override void Retain()
        {
            base.Retain();
            // The relogin listener lives exactly as long as the retain, so a relogin mid-request
            // releases the command without waiting for the response.
            modelSyncReloginStartSignal.AddListener(Release);
        }

        public override void Release()
        {
            base.Release();
            modelSyncReloginStartSignal.RemoveListener(Release);
        }

        public override void Execute()
        {

            Engagement engagement = new Engagement("OpenIAP");
            Retain();

            Singleton<DDNA>.Instance.RequestEngagement(engagement, (response) =>
            {
                DebugLoadingView.SetText("------------- DELTA DNA A/B  -----------", UnityEngine.Color.cyan);

                foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)response["parameters"])
                {
                    // Values are stored via ToString, so a numeric parameter 3 arrives in the
                    // model as "3".
                    deltaDNAEngageModel.AddParam(entry.Key, entry.Value.ToString());
                    DebugLoadingView.SetText("DELTA DNA A/B decision point [OpenIAP] receaved [param:" + entry.Key + " value:" + entry.Value.ToString() + "]", UnityEngine.Color.cyan);
                }

                Release();
            });  /* end requestEngagement */
        }
    }
}
