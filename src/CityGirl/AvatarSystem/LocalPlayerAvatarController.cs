/*
 * Local-player animation controller that adds nothing to PlayerAnimationController.
 */
namespace TabTale.CityGirl.AvatarSystem
{
    public class LocalPlayerAvatarController : PlayerAnimationController
    {
        public LocalPlayerAvatarController() { }
    }
}
