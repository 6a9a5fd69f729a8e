/*
 * AvatarZone that shows the local player's avatar on registration by passing an empty id to Show.
 */
namespace TabTale.CityGirl.AvatarSystem
{
	public class LocalAvatarZone : AvatarZone
	{
		protected override void OnRegister()
		{
			base.OnRegister();
			
			Show(string.Empty);
		}
	}
}
