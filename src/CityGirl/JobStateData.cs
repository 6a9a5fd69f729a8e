/*
 * Holds the serializable job state (current job id, progress and stage, action buttons, active
 * jobs and careers) under the name "jobState", with a log summary and a copy made through Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
    [System.Serializable]
    public class JobStateData : IStateData
    {
        public static string StateName = "jobState";


        public string currentJobId = string.Empty;
        public int currentJobProgress;
        public string currentJobStage = "FirstChat";

        public List<ActionButtonStateData> currentActions = new List<ActionButtonStateData>();
        public List<JobData>               activeJobs     = new List<JobData>();
        public List<CareerData>            careers        = new List<CareerData>();

        public string GetStateName()
        {
            return StateName;
        }

        public string ToLogString()
        {
            // A null activeJobs logs "no jobs"; otherwise each job's own log text is joined, each
            // followed by a newline.
            return "{ Active jobs: [" + (activeJobs == null ? "no jobs" : activeJobs.Aggregate(string.Empty, (text, next) => text + next.ToLogString() + "\n")) + "] }";
        }

        public IStateData Clone()
        {
            JobStateData jobStateData = new JobStateData();
            jobStateData.currentJobId       = this.currentJobId;
            jobStateData.currentJobProgress = this.currentJobProgress;
            jobStateData.currentJobStage    = this.currentJobStage;
            // If currentActions is null, the copy keeps its own new empty list.
            if (currentActions != null)
                jobStateData.currentActions = currentActions.Select(item => item.Clone()).ToList();
            // Builds new lists from each element's Clone result, so adding or removing items in
            // the copy leaves the original's lists unchanged.
            jobStateData.activeJobs         = activeJobs.Select(job => job.Clone()).ToList();
            jobStateData.careers            = careers.Select(item => item.Clone()).ToList();
            return jobStateData;
        }
    }
}
