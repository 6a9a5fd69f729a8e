/*
 * Holds the tutorial state stored under the name tutorialState: the active tutorial, its current
 * step and scene, the tutorials started and finished, and the reward gathered over steps. Clone
 * copies this state so it can be edited separately.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace TabTale.CityGirl {
	[Serializable]
	public class TutorialStateData : IStateData {
		public string activeTutorial = string.Empty;
		/// <summary>
		/// Steps are counted from 1.
		/// </summary>
		public int tutorialStep = 1;
		public string scene = string.Empty;
		public List<string> startedTutorials = new List<string>();
		public List<string> finishedTutorials = new List<string>();
		public RewardConfigData accumulatedStepReward = new RewardConfigData();

		public TutorialStateData(){
		}

		public string GetStateName()
		{
			return "tutorialState";
		}

		public  string ToLogString()
		{
			// Each list item is followed by a comma, and a null list prints none;
			// accumulatedStepReward must be non-null here and in Clone.
			return "{ activeTutorial=" + this.activeTutorial + " tutorialStep=" + this.tutorialStep + " scene=" + this.scene  
        		+ " startedTutorials: [" + (startedTutorials!=null ?  startedTutorials.Aggregate(string.Empty, (text, next) => text + next + ",") : "none") + "] "
				+ " finishedTutorials: [" + (finishedTutorials!=null ?  finishedTutorials.Aggregate(string.Empty, (text, next) => text + next + ",") : "none") + "] "
				+ "accumulatedStepReward=" + accumulatedStepReward.ToLogString() + " }";
		}

		public IStateData Clone()
		{
			TutorialStateData clone = new TutorialStateData();
			
			clone.activeTutorial = activeTutorial;
			clone.tutorialStep = tutorialStep;
			clone.scene = scene;
			// The lists and the reward are copied, so changing the clone leaves the source as it was.
			clone.finishedTutorials = finishedTutorials != null ? new List<string>(finishedTutorials) : null;
			clone.startedTutorials = startedTutorials != null ? new List<string>(startedTutorials) : null;
			clone.accumulatedStepReward = (accumulatedStepReward.Clone() as RewardConfigData);
			
			return clone;
		}
	}
}
