/*
 * Records a "jobExtention" analytics event with the job's id and name, plus the extension price
 * and extension amount from its config.
 */
using DeltaDNA;
using strange.extensions.injector.api;

namespace TabTale.CityGirl
{
    class DeltaDNAExtendJobCommand : DeltaDNABaseCommand
    {
        [Inject]
        public JobData jobData { get; set; }

        [Inject]
        public JobStateModel jobStateModel { get; set; }

        public override void Execute()
        {

            var numOfStars = jobStateModel.NumOfStars(jobData);

            var builder = new GameEvent("jobExtention");
            builder.AddParam("jobID", jobData.id);
            builder.AddParam("jobName", jobData.GetConfig().name);

            // Zero stars counts as passing the job and any star count as improving it, so 0 gives
            // "Pass" and 2 gives "Improve".
            var extensionType = numOfStars == 0 ? "Pass" : "Improve";

            builder.AddParam("extensionType", extensionType);
            builder.AddParam("extensionSpent", jobData.GetConfig().extentionPrice);
            builder.AddParam("extensionReceived", jobData.GetConfig().extention);

            RecordEvent(builder);
        }


    }
}
