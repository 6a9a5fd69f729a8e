/*
 * A view that answers the WaitForAvatarInDestination signal by dispatching
 * AvatarReachedDestinationSignal right away. Anything waiting for the avatar's walk to end is
 * released as soon as the wait is signalled.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    public class AvatarStand : GameView
    {
        [Inject]
        public WaitForAvatarInDestination waitForAvatarWalk { get; set; }

        [Inject]
        public AvatarReachedDestinationSignal endAvatarWalk { get; set; }

 

        public AvatarStand()
        {
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            waitForAvatarWalk.AddListener(OnWaitForAvatar);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            waitForAvatarWalk.RemoveListener(OnWaitForAvatar);
        }

        /// <summary>
        /// Dispatches without checking the avatar's position, so the wait ends within the same
        /// call.
        /// </summary>
        private void OnWaitForAvatar()
        {
            endAvatarWalk.Dispatch();
        }
    }
}
