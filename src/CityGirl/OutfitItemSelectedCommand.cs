/*
 * Routes a selected outfit item according to the party state. While the party service waits for an
 * outfit, the item is picked for the party and useDefaults is ignored. Otherwise it is worn, with
 * useDefaults passed on. In both cases the mission model's UpdateDressup runs last.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class OutfitItemSelectedCommand : Command
	{
		[Inject] public string itemId { get; set; }
		[Inject] public bool useDefaults { get; set; }
		[Inject] public PartyCreateService partyCreateService { get; set; }
		[Inject] public OutfitStateModel outfitStateModel { get; set; }
		[Inject] public MissionStateModel missionStateModel { get; set; }
        

        public override void Execute()
		{
			if (partyCreateService.IsWaitingForOutfit)
				outfitStateModel.SelectItemForParty(itemId);
			else 
				outfitStateModel.SelectOutfitItem(itemId, useDefaults);
			
			missionStateModel.UpdateDressup ();
        }
	}
}
