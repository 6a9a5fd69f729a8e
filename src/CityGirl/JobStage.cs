/*
 * String constants that name a job's stages; JobData stores one in its stage field, starts at
 * FirstChat and compares stages by string value.
 */
namespace TabTale.CityGirl
{
	public class JobStage
    {
        public const string NoJob = "NoJob";
        public const string FirstChat = "FirstChat";
        public const string StyleMeter = "StyleMeter";
        public const string StyleMeterDone = "StyleMeterDone";
        public const string Working = "Working";
        public const string MidChat = "MidChat";
        public const string WorkingPhase2 = "WorkingPhase2";
        public const string JobEnded = "JobEnded";
        public const string FinalChat = "FinalChat";
        public const string Done = "Done";
    }
}
