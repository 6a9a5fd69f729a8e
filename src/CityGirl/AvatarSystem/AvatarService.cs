using TabTale.CityGirl;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.AvatarSystem
{
	/// <summary>
	/// Joins the avatar engine to the game's signals: each time the engine shows the local
	/// player's avatar, PlayerAvatarShownSignal goes out.
	/// </summary>
	public class AvatarService
	{
		[Inject]
		public IAvatarEngine avatarEngine { get; set; }

		[Inject]
		public PlayerAvatarShownSignal playerAvatarShownSignal { get; set; }

		private bool _initialized;

		/// <summary>
		/// Does nothing without an engine, or the second time.
		/// </summary>
		public void Init()
		{
			if (_initialized || avatarEngine == null)
				return;
			_initialized = true;
			avatarEngine.PlayerAvatarShown += OnPlayerAvatarShown;
		}

		private void OnPlayerAvatarShown(PlayerAvatar playerAvatar)
		{
			if (playerAvatar is LocalPlayerAvatar)
				playerAvatarShownSignal.Dispatch();
		}
	}
}
