/*
 * Plain holder for one social-network connection: network defaults to NoNetwork, userId to empty,
 * and the token and flags to their type defaults.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class SocialConnectData
	{
		public SocialStateData.Network			network			= SocialStateData.Network.NoNetwork; 
		public string							userId			= string.Empty;
		public string							userToken;
		public bool								firstTimeConnect;
		public bool								initiatedByUser;
    }
}
