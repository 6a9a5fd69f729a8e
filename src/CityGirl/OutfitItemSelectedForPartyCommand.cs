/*
 * Selects the injected item for the party outfit directly, without the waiting check that
 * OutfitItemSelectedCommand makes.
 */
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class OutfitItemSelectedForPartyCommand : Command
	{
		[Inject] public string itemId { get; set; }
		[Inject] public PartyService partyService { get; set; }
		[Inject] public OutfitStateModel outfitStateModel { get; set; }

		public override void Execute()
		{
			outfitStateModel.SelectItemForParty(itemId);	
		}
	}
}
