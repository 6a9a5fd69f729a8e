/*
 * Command that forwards to the injected social service's RequestAuthenticate and does nothing
 * else.
 */
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class AuthenticateSocialServiceCommand : Command
	{
		[Inject]
		public ISocialService socialService { get; set; }

		public override void Execute()
		{
			socialService.RequestAuthenticate();
		}	
	}
}
