using System;

namespace TabTale
{
	/// <summary>
	/// The platform's game service sign-in (Google Play Games, Game Center).
	/// </summary>
	public interface ISocialService
	{
		/// <summary>
		/// Signs in without asking, where the platform allows it and the player did not cancel
		/// before.
		/// </summary>
		void RequestAuthenticate();

		void Authenticate();

		bool IsAuthenticated { get; }

		/// <summary>
		/// The signed-in player's id on the platform.
		/// </summary>
		string SocialId { get; }

		/// <summary>
		/// Raised when a sign-in ends, with whether it succeeded.
		/// </summary>
		event Action<bool> onAuthenticateEvent;
	}
}
