/*
 * Turns a per-mille amount into a ratio and asks the player model to remove that share of
 * followers. The response signal goes out with the real count and the reason only if at least one
 * follower was lost. Otherwise only a warning is logged.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class LoseFollowersCommand : Command
	{
        [Inject] public PlayerStateModel playerStateModel { get; set; }
        [Inject] public string reason { get; set; }
        [Inject] public int followersLostPermil { get; set; }		
		[Inject] public LoseFollowersResponseSignal followersLostSignal { get; set; }

		public override void Execute()
		{
            // Dividing by 1000.0f keeps the fraction: 50 permil becomes 0.05, where integer
            // division would give 0.
            int followersLostNumber = playerStateModel.LoseFollowersByRatio(followersLostPermil/1000.0f);

            if (followersLostNumber > 0)
            {
                Logger.LogWarning("Lost followers! number: " + followersLostNumber + ", reason: " + reason);
                followersLostSignal.Dispatch(followersLostNumber, reason);
            }
            else
            {
                Logger.LogWarning("Lost followers requested, but minimum followeres to be lost is not reached yet..");
            }
		}
	}
}
