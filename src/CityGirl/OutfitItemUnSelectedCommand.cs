/*
 * Removes an outfit item from the outfit model and passes on whether the removal is temporary. It
 * does nothing while a tutorial is active in the current scene.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class OutfitItemUnSelectedCommand : Command
	{
		[Inject] public string itemId { get; set; }
		[Inject] public bool isTemporary { get; set; }
		[Inject] public OutfitStateModel outfitStateModel { get; set; }
		[Inject] public TutorialStateModel tutorialStateModel { get; set; }
		[Inject] public PartyService partyService { get; set; }

		public override void Execute()
		{
			if (tutorialStateModel.IsTutorialActiveInCurrentScene)
			{
				return;
			}

			outfitStateModel.RemoveOutfitItem(itemId, isTemporary);

		}
	}
}
