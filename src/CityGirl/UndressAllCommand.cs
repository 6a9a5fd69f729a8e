/*
 * Removes the whole outfit through the outfit model's Undress, with no tutorial or party checks.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class UndressAllCommand : Command
	{
		[Inject] public OutfitStateModel outfitStateModel { get; set; }

		public override void Execute()
		{
			outfitStateModel.Undress();	
		}
	}
}
