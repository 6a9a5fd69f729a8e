/*
 * Tutorial step that walks the player through one party-setup category, chosen from the step id:
 * Theme, Catering or DressCode. It marks every step button for that category and optionally shows
 * a hand on the matching button. It then waits for that setup step to start. When it starts, the
 * category's option list is narrowed to one fixed option and a hand is placed on the first option.
 * Confirming that option (or, for DressCode, also selecting it) resets the buttons and finishes
 * the step, passing 1f to ExecuteFinalStep.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class TutorialPartyStepBtnTapCommand : TutorialStepCommand
    {
        [Inject]
        public PartySetupStepStartedSignal partySetupStepStartedSignal { get; set; }

        public TutorialPartyStepBtnTapCommand()
        {
        }

        /// <summary>
        /// Filled in DoExecute from every PartyStepButtonView in the scene; the click handler, the
        /// confirm handler and RemoveListeners all rely on it.
        /// </summary>
        private List<PartyStepButtonView> stepButtons;

        private PartyStepType type;

        public override void DoExecute()
        {
            base.DoExecute();

            // The id is matched by substring in this order, so an id containing both "Theme" and
            // "Catering" resolves to Theme. Any other id logs an error and finishes the step at
            // once without waiting for input.
            if (tutorialStepData.id.Contains("Theme"))
                type = PartyStepType.Theme;
            else if (tutorialStepData.id.Contains("Catering"))
                type = PartyStepType.Catering;
            else if (tutorialStepData.id.Contains("DressCode"))
                type = PartyStepType.DressCode;
            else
            {
                Logger.LogError("TutorialStepPartyStepBtnTapCommand: wrong step id name: " + tutorialStepData.id);
                ExecuteFinalStep();
                return;
            }

            stepButtons = Object.FindObjectsOfType<PartyStepButtonView>().ToList();
            foreach (var button in stepButtons)
            {
                button.UpdateStateForTutorial(type);
            }

            if (tutorialStepData.showHelpHand == true)
            {
                switch (type)
                {
                    case PartyStepType.Theme:
                        ShowHand(TutorialHand.Location.CreatePartyThemeButton);
                        break;
                    case PartyStepType.Catering:
                        ShowHand(TutorialHand.Location.CreatePartyCateringButton);
                        break;
                    case PartyStepType.DressCode:
                        ShowHand(TutorialHand.Location.CreatePartyDressCodeButton);
                        break;
                }
            }
            
            partySetupStepStartedSignal.AddListener(PartyStepButtonClicked);

            ShowTooltip();
        }

        TutorialHand _optionHand;
        /// <summary>
        /// The type parameter hides the field of the same name. The option list comes from the
        /// first step button whose stepType equals the step that started.
        /// </summary>
        private void PartyStepButtonClicked(PartyStepType type)
        {
            HideActiveHand();

            var list = stepButtons.First(x=> x.stepType == type).ListView;
            
            switch (type)
            {
                case PartyStepType.Theme:
                    // Each category leaves only its own fixed option enabled: "Summer" for Theme,
                    // "Popcorn" for Catering, "FreeStyle" for DressCode.
                    list.DisableOtherOptions("Summer");
                    list.ConfirmedOptionEvent += OnConfirmedOption;
                    break;
                case PartyStepType.Catering:
                    list.DisableOtherOptions("Popcorn");
                    list.ConfirmedOptionEvent += OnConfirmedOption;
                    break;
                case PartyStepType.DressCode:
                    list.DisableOtherOptions("FreeStyle");
                    list.ConfirmedOptionEvent += OnConfirmedOption;
                    // DressCode also listens for selection, so either selecting or confirming its
                    // option ends the step.
                    list.SelectedOptionEvent += OnConfirmedOption;
                    break;
            }

            // The hand goes on item 0 of the first PartyOptionListView found in the scene, 0.2
            // seconds later. Any exception in that lookup is swallowed, leaving _optionHand unset.
            PartyOptionListView curList = Object.FindObjectOfType<PartyOptionListView>();

            LeanTween.delayedCall(0.2f, () =>
            {
                try
                {
                    _optionHand = curList.ItemList[0].ShowTutorialHand();
                }
                catch (System.Exception)
                { }
            });
        }

        private void OnConfirmedOption(EventFeatureData optionData, bool isAffordable)
        {
            foreach (var button in stepButtons)
            {
                // Every step button returns to its closed state and loses its tutorial marking
                // through PartyStepType.None before the step finishes.
                button.ShowButtonAndInitClosedState();
                button.UpdateStateForTutorial(PartyStepType.None);
            }

            // _optionHand is still null if the delayed hand was never created, so it is hidden
            // only when set.
            if(_optionHand != null)            
                _optionHand.HideImmediate();
            ExecuteFinalStep(1f);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            foreach (var button in stepButtons)
            {
                // Both events are removed from every button's list, which covers whichever
                // category this step subscribed to.
                button.ListView.ConfirmedOptionEvent -= OnConfirmedOption;
                button.ListView.SelectedOptionEvent -= OnConfirmedOption;
            }
            partySetupStepStartedSignal.RemoveListener(PartyStepButtonClicked);
        }
    }
}
