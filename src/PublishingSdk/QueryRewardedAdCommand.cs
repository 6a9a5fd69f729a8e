/*
 * Asks the injected monetization module for the rewarded ad status and dispatches it on the status
 * signal. Before dispatching, it overrides the status to Failed when the device is low on memory.
 */
#define LOG_WARNING

using strange.extensions.command.impl;
using TabTale.Monetization;
using UnityEngine;

namespace TabTale.PublishingSdk
{
    public class QueryRewardedAdCommand : Command
    {
        [Inject]
        public IMonetizationModule psdkModule { get; set; }

        [Inject]
        public RewardedAdStatusSignal statusSignal { get; set; }

        public override void Execute()
        {
            LocationStatus lStatus = psdkModule.QueryRewardedAdStatus ();

            // Unity reports system memory in megabytes, so any device with 512 MB or less reports
            // Failed even if the module said otherwise.
            if (SystemInfo.systemMemorySize <= 512) {
                lStatus = LocationStatus.Failed;
                Logger.LogWarning("QueryRewardedAdCommand", "Not enough memory to show rewraded ads"); 
            }

            statusSignal.Dispatch(lStatus);
        }
    }
}
