/*
 * Modal shown with a SkillData after a skill level-up. SetData re-enables the collect button,
 * turns on the win particles and sets the title from the text config. Collecting disables the
 * button against repeat clicks, dispatches FinishedSkillPanelClosedSignal and closes the modal,
 * while OnJobLeft closes it without dispatching.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using strange.extensions.mediation.impl;

namespace TabTale.CityGirl
{
	public class SkillFinishedPanel : BaseModalView, IModalDataReciver<SkillData>
	{
		[Header("refs")]
		public Text uiTitle;
		public Button collectBtn;
		public List<GameObject> winParticles;

		IList<RewardItemData> _rewards;
		SkillData _data;

		[Inject]
		public SkillStateModel jobStateModel { get; set; }

		[Inject]
		public RewardConfigModel rewardConfigModel { get; set; }

		[Inject]
		public FinishedSkillPanelClosedSignal finishedJobPanelClosedSignal { get; set; }

		[Inject]
		public GivePickupRewardsSignal givePickupRewardsSignal { get; set; }
		[Inject]
		public TextConfigModel textConfigModel{ get; set; }

		public void SetData(SkillData data)
		{
			_data = data;
			collectBtn.interactable = true;
			ToggleWinParticles (true);
			uiTitle.text = textConfigModel.GetText("SkillComplete", "Good Job!");
		}

		void ToggleWinParticles(bool val)
		{
			// Every particle object in the list gets the same active state.
			foreach (GameObject go in winParticles) {
				go.SetActive (val);
			}
		}			

		public void OnCollectClick()
		{
			collectBtn.interactable = false;

			finishedJobPanelClosedSignal.Dispatch ();
			_appModalView.Close ();
		}
			
		public void OnJobLeft(JobData data)
		{
			// Stops this panel's coroutines before closing it.
			StopAllCoroutines ();
			_appModalView.Close ();
		}

		protected override bool HasCloseButton()
		{
			// With no close button, collect and OnJobLeft are the only ways this panel closes.
			return false;
		}
	}
}
