/*
 * Opens the Work/JobContract modal for the injected job and passes the job data to the modal
 * handle.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	internal class OpenJobContractCommand : Command
	{
		[Inject]
		public JobData jobData { get; set; }

		[Inject]
		public IModalityManager modalityManager {get;set;}

		public override void Execute ()
		{
			modalityManager.Add (new AppModalHandle<JobData> ("Work/JobContract", jobData), false);
		}
	}
}
