/*
 * Unlocks the building with the injected structure id in the map model, then dispatches the
 * parameterless lock-changed signal, so its listeners run after the model has changed.
 */
using TabTale;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class UnlockBuildingCommand : Command
	{
		[Inject] public string structureId { get; set; } 
		[Inject] public MapStateModel mapStateModel { get; set; }
		[Inject] public BuildingLockChangedSignal buildingLockChangedSignal { get; set; }


		public override void Execute()
		{
			mapStateModel.UnlockBuilding(structureId);
			buildingLockChangedSignal.Dispatch ();
		}
	}
}
