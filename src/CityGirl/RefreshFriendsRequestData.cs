/*
 * Holds a player id, a Facebook id and a token together as one request payload.
 */
namespace TabTale.CityGirl
{
	public class RefreshFriendsRequestData
	{
		public string playerId;
		public string facebookId;
		public string token;

		public RefreshFriendsRequestData(string playerId, string facebookId, string token)
		{
			this.playerId = playerId;
			this.facebookId = facebookId;
			this.token = token;
		}
	}
}
