/*
 * Opens the resources panel as a modal and passes it the string "EducationPoints" as the handle's
 * data.
 */
using UnityEngine;
using TabTale;

namespace TabTale.CityGirl
{
	public class OpenResourcesDialogCommand : OpenDialogCommand
	{
		public OpenResourcesDialogCommand()
		{
		}

		public override void Execute()
		{
			modalityManager.Add(new AppModalHandle<string>("ResourcesPanel/ResourcesPanel", "EducationPoints"), true);
		}
	}

	public class OpenResourcesDialogSignal : strange.extensions.signal.impl.Signal
	{

	}

}
