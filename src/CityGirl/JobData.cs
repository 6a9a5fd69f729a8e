/*
 * Serializable progress record for one job: its id, stage, progress, timeout text and current
 * action buttons. A runtime config is set separately through SetConfig. Clone copies the fields
 * and the action list item by item, and shares the same config reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	[Serializable]
	public class JobData
	{
        public string id = String.Empty;
        public int startedAtLevel = 1;
        public int progress = 0;
        public string stage = JobStage.FirstChat;
        public string timeout = "2015-01-01T00:00:00Z";
        public List<ActionButtonStateData> currentActions = new List<ActionButtonStateData>();
        public bool extended = false;
        /// <summary>
        /// Not public, so it is only set through SetConfig; IsOnTimer reads it, so SetConfig must
        /// run before that call.
        /// </summary>
        JobConfigData config;

        public void SetConfig(JobConfigData conf) {
            config = conf;
        }

        public JobConfigData GetConfig() {
            return config;
        }

        public string ToLogString() {
            return "{ JobData [Id=\"" + id +"\" startedAtLevel="+ startedAtLevel + " stage=" + stage + " progress=" + progress + "] "+
                "timeout=" + timeout + " extended=" + extended + "\nactions=["+
                (currentActions != null ? currentActions.Aggregate("", (text, next) => text + (next.ToLogString() + "\n") ) : "no items") +
                "] }";
        }

        public JobData Clone() {
            var clone = new JobData();
            clone.id = id;
            clone.startedAtLevel = startedAtLevel;
            clone.progress = progress;
            clone.stage = stage;
            clone.timeout = timeout;
            clone.extended = extended;
            if (currentActions != null) {
                clone.currentActions = currentActions.Select(item => item.Clone()).ToList();
            }
            clone.SetConfig(config);
            return clone;
        }

        /// <summary>
        /// A config timeout of zero means the job has no timer; otherwise every stage except
        /// FirstChat, JobEnded and StyleMeter runs on the timer.
        /// </summary>
        public bool IsOnTimer() {
            if (config.timeout == 0) {
                return false;
            }
            return stage != JobStage.FirstChat && stage != JobStage.JobEnded && stage != JobStage.StyleMeter;
        }

        /// <summary>
        /// Needs a config with at least one restriction; a job without a config needs no contract.
        /// </summary>
        public bool IsContractNeeded() {
            return config != null && config.restrictions.Count() > 0;
        }

        /// <summary>
        /// Working, WorkingPhase2 and MidChat count as during work.
        /// </summary>
        public bool IsDuringWork() {
            return stage == JobStage.Working || stage == JobStage.WorkingPhase2 || stage == JobStage.MidChat;
        }
	}
}
