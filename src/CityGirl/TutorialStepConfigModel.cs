/*
 * Answers queries over tutorial step configs, matched by tutorialId and placed by each step's
 * integer index. Steps with a negative index are skipped when the current step is resolved, but
 * CountSteps and CountCompletedSteps still count them.
 */
namespace TabTale.CityGirl
{
    using System;
    using System.Linq;

    public class TutorialStepConfigModel : ConfigModel<TutorialStepConfigData>
    {
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel
        {
            get;
            set;
        }

        public bool ValidateTutorialName(string tutorialId)
        {
            Func<TutorialStepConfigData, bool> predicate = c => c.tutorialId == tutorialId;
            // True when at least one step config carries this tutorialId.
            return (this._configs.Count<TutorialStepConfigData>(predicate) > 0);
        }

        public TutorialStepConfigData GetTutorialNextStep(string tutorialId, int currentIndex)
        {
            // Returns the step with the smallest index above currentIndex, or null when no step
            // has a higher index.
            Func<TutorialStepConfigData, bool> predicate = c => (c.tutorialId == tutorialId) && (c.index > currentIndex);
            Func<TutorialStepConfigData, int> keySelector = c => c.index;
            return this._configs.Where<TutorialStepConfigData>(predicate).OrderBy<TutorialStepConfigData, int>(keySelector).FirstOrDefault<TutorialStepConfigData>();
        }

        public TutorialStepConfigData GetTutorialCurrentStep(string tutorialId, int currentIndex)
        {
            if (tutorialId == "CreateParty")
            {
                // For CreateParty, any saved index up to MaxStepToRestartPartyTutorial sends the
                // player back to index 0, so only progress past that parameter is resumed.
                if (currentIndex <= this.generalParameterConfigModel.GetInt("MaxStepToRestartPartyTutorial", 0x2b48))
                {
                    currentIndex = 0;
                }
            }
            Func<TutorialStepConfigData, bool> predicate = c => ((c.tutorialId == tutorialId) && (c.index <= currentIndex)) && (c.index >= 0);
            var query = this._configs.Where<TutorialStepConfigData>(predicate);
            int step = 0;
            // stepPredicate reads step only when FirstOrDefault runs, so step must be assigned
            // before each lookup below.
            Func<TutorialStepConfigData, bool> stepPredicate = c => (c.tutorialId == tutorialId) && (c.index == step);
            if (query.Count<TutorialStepConfigData>() > 0)
            {
                Func<TutorialStepConfigData, int> keySelector = c => c.index;
                // Example: indexes 0, 2 and 5 with currentIndex 3 give step 2.
                step = query.Max<TutorialStepConfigData>(keySelector);
                return this._configs.FirstOrDefault<TutorialStepConfigData>(stepPredicate);
            }
            Func<TutorialStepConfigData, int> indexSelector = c => c.index;
            Func<TutorialStepConfigData, bool> validStepPredicate = c => (c.tutorialId == tutorialId) && (c.index >= 0);
            // With no non-negative index at or below currentIndex, the lowest non-negative index
            // is used; Min needs at least one such step or it throws InvalidOperationException.
            step = this._configs.Where<TutorialStepConfigData>(validStepPredicate).Min<TutorialStepConfigData>(indexSelector);
            return this._configs.FirstOrDefault<TutorialStepConfigData>(stepPredicate);
        }

        public TutorialStepConfigData GetTutorialStepByType(string tutorialId, string type)
        {
            Func<TutorialStepConfigData, bool> predicate = c => (c.tutorialId == tutorialId) && (c.type == type);
            // Returns the first step of this tutorial whose type matches, or null if none does.
            return this._configs.FirstOrDefault<TutorialStepConfigData>(predicate);
        }

        public int CountSteps(string tutorialId)
        {
            Func<TutorialStepConfigData, bool> predicate = c => c.tutorialId == tutorialId;
            return this._configs.Count<TutorialStepConfigData>(predicate);
        }

        public int CountCompletedSteps(string tutorialId, int index)
        {
            // Counts steps with an index at or below index, including any with a negative index.
            Func<TutorialStepConfigData, bool> predicate = c => (c.tutorialId == tutorialId) && (c.index <= index);
            return this._configs.Count<TutorialStepConfigData>(predicate);
        }
    }
}
