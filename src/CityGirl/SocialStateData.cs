/*
 * Serializable player state holding the Facebook id, name and mail, each empty by default;
 * StateModel matches "socialState" against the names of synced states, and Clone copies all three
 * fields.
 */
using System;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The player's social network identity, as far as the game keeps it.
	/// </summary>
	[Serializable]
	public class SocialStateData : IStateData
	{
		public enum Network
		{
			NoNetwork,
			Facebook,
			GameCenter,
			PlayServices
		}

		public string facebookId = string.Empty;
		public string facebookName = string.Empty;
		public string facebookMail = string.Empty;

		public string GetStateName()
		{
			return "socialState";
		}

		public string ToLogString()
		{
			// The mail is left out of the log line.
			return "{ SocialState: facebookId=" + facebookId + " facebookName=" + facebookName + " }";
		}

		public IStateData Clone()
		{
			SocialStateData clone = new SocialStateData();
			clone.facebookId = facebookId;
			clone.facebookName = facebookName;
			clone.facebookMail = facebookMail;
			return clone;
		}
	}
}
