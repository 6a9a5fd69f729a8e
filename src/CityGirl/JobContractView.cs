/*
 * Fills the job contract modal from a job's config: the title, a duration label, and one
 * requirement row for each item restriction and each general restriction, each row checked against
 * the player's state models. The start button is shown only when every row is met; otherwise a
 * disabled twin is shown, and its handler plays the locked animation on the unmet rows. Start
 * dispatches JobContractClosedSignal and closes with the sign animation, while Later and the back
 * button close the modal and switch to the Map scene.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using strange.extensions.signal.impl;
using TabTale.SceneManager;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.CityGirl {
    public class JobContractView : BaseModalView, IModalDataReciver<JobData> {
        #region Unity refs
        [Header("Refs")]
        public Text jobTitleTxt;
        public GameObject noReqContainer;
        public Text noReqTxt;
        public GameObject jobReqContainer;
        public GameObject jobTimeContainer;
        public JobContractItemReqList jobReqList;
        public Text jobTimeTxt;
        /// <summary>
        /// These two are toggled only when requirements exist, and always to opposite states; with
        /// no requirements, both keep their previous active state.
        /// </summary>
        public Button startBtn;
        public Button disabledStartBtn;
        #endregion

        #region Injected
        
        //dispatchers
        [Inject]
        public JobContractClosedSignal jobContractClosedSignal { get; set; }
        
        //models
        [Inject]
        public GeneralParameterConfigModel generalParameterConfigModel { get; set; }
        [Inject]
        public JobConfigModel jobConfigModel { get; set; }

        [Inject]
        public ISceneManager sceneManager { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public JobStateModel jobStateModel { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public SkillStateModel skillStateModel { get; set; }

        [Inject]
        public PlayerStateModel playerStateModel { get; set; }

        [Inject]
        public MissionStateModel missionStateModel { get; set; }

        [Inject]
        public StartTutorialSignal startTutorialSignal { get; set; }
        #endregion




        #region IModalDataReciver
        public void SetData(JobData job) {
            var jobConfig = job.GetConfig();

            jobTitleTxt.text = jobConfig.name;

            UpdateTimer(jobConfig.timeout);
            UpdateRequirements(jobConfig);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// timeout is read as minutes, and zero hides the time row. Whole hours drop the minutes
        /// part, so 90 shows "1h 30min", 120 shows "2h" and 45 shows "45min". Minutes are padded to
        /// two digits, so 5 shows "05min".
        /// </summary>
        private void UpdateTimer(int timeout) {
            if (timeout == 0) {
                jobTimeContainer.SetActive(false);
            } else {
                jobTimeContainer.SetActive(true);
                var jobDuration = TimeSpan.FromMinutes (timeout);
                if (jobDuration.TotalHours >= 1) {
                    if (jobDuration.Minutes != 0) jobTimeTxt.text = String.Format ("{0}h {1:00}min", (int)jobDuration.TotalHours, jobDuration.Minutes);	
                    else jobTimeTxt.text = String.Format ("{0}h",(int)jobDuration.TotalHours);
                } else {
                    jobTimeTxt.text = String.Format ("{0:00}min", jobDuration.Minutes);
                }
            }
        }

        /// <summary>
        /// Item restrictions come first in the list, followed by general restrictions. The whole
        /// list goes to jobReqList before the containers are switched.
        /// </summary>
        private void UpdateRequirements(JobConfigData config) {
            var reqsList = config.itemRestrictions.Select(item => RestrictionToViewData(item)).ToList();
            reqsList.AddRange(config.restrictions.Select(item => RestrictionToViewData(item)));

            jobReqList.SetItems(reqsList);

            if (reqsList.Count > 0) {
                jobReqContainer.SetActive(true);
                noReqContainer.SetActive(false);

                // True only if no row is unmet; for example, three rows with one unmet shows the
                // disabled start button.
                bool canStartJob = reqsList.Count(item => !item.isRestrictionMet) == 0;
                startBtn.gameObject.SetActive(canStartJob);
                disabledStartBtn.gameObject.SetActive(!canStartJob);
            } else {
                jobReqContainer.SetActive(false);
                noReqContainer.SetActive(true);

                // The no-requirements label is replaced only when the text config returns a
                // non-empty string; otherwise it keeps whatever text it already had.
                string noReqText = textConfigModel.GetText("JobContractNoRequirements", string.Empty);
                if (!string.IsNullOrEmpty(noReqText)) {
                    noReqTxt.text = noReqText;
                }
            }

            // Runs on every SetData, whether or not any rows exist. It asks the mission model for
            // a skill task for this job id whenever the skill model reports that the general
            // restrictions can't be met.
            if (!skillStateModel.CanPlayerMatchRestrictions(config.restrictions)) {
                missionStateModel.GenerateSkillTask(config.id);
            }
        }

        private JobContractItemReqData RestrictionToViewData(ItemRestrictionData data) {
            return new JobContractItemReqData( 
                      description: jobStateModel.PrepareJobRequirementText(data),
                      isRestrictionMet: CanPlayerMatchItemRestriction(data),
                      type: data.type
                  );
        }

        /// <summary>
        /// An item restriction counts as met only when both the outfit and makeup models accept it.
        /// </summary>
        private bool CanPlayerMatchItemRestriction(ItemRestrictionData restriction) {
            return outfitStateModel.CanPlayerMatchItemRestriction(restriction) && makeupStateModel.CanPlayerMatchItemRestriction(restriction);
        }

        private JobContractItemReqData RestrictionToViewData(RestrictionData data) {
            return new JobContractItemReqData( 
                      description: jobStateModel.PrepareJobRequirementText(data),
                      isRestrictionMet: CanPlayerMatchRestriction(data),
                      type: data.type
                  );
        }

        /// <summary>
        /// A general restriction counts as met only when both the skill and player models accept
        /// it.
        /// </summary>
        private bool CanPlayerMatchRestriction(RestrictionData restriction) {
            return skillStateModel.CanPlayerMatchRestriction(restriction) && playerStateModel.CanPlayerMatchRestriction(restriction);
        }

        #endregion

        #region Callbacks

        public void OnLaterButtonPressed() {
            Close();
            sceneManager.SwitchScene("Map");
        }

        public void OnStartJobPressed() {
            // Disabled before dispatching, so further presses can't dispatch the signal again.
            startBtn.interactable = false;
            jobContractClosedSignal.Dispatch();
            ((AnimatorModalView)_appModalView).Close("sign");
        }

        public void OnCannotStartJob() {
            // Checks each row's toggle instead of querying the models again.
            foreach (var itemView in jobReqList.ItemList) {
                if (!itemView.IsRestrictionMet()) {
                    itemView.DoLockedAnim();
                }
            }
        }
        #endregion

        private void Close() {
            ((AnimatorModalView)_appModalView).Close("close");
        }

        protected override bool HasCloseButton() {
            return true;
        }

        /// <summary>
        /// The back button behaves like Later: it closes the modal and switches to the Map scene.
        /// </summary>
        public override bool HandleBackButtonPress() {
            OnLaterButtonPressed();
            return true;
        }
    }
}
