/*
 * On registration, shows the visited player's avatar in the AvatarZone on the same GameObject, and
 * RequireComponent guarantees that component exists. The avatar comes from the injected visit
 * service's VisitData; when that is null, nothing is shown.
 */
using TabTale.CityGirl.AvatarSystem;
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem {
	[RequireComponent(typeof(AvatarZone))]
	public class VisitedFriendAvatarLoader : GameView{

		[Inject]
		public RelationSharedModel relations {get;set;}
		[Inject]
		public VisitService visitService { get; set; }
		protected override void OnRegister()
		{
			base.OnRegister();
			AvatarZone avatarZone = GetComponent<AvatarZone>();
			AvatarData avatarData = GetVisitedPlayer();
			if(avatarData!=null)
			{
				avatarZone.Show(avatarData);
			}
		}
		
		AvatarData  GetVisitedPlayer()
		{	
			if(visitService.VisitData!=null)
			{
				return visitService.VisitData;				
			}
			return null;
		}
	}

}
