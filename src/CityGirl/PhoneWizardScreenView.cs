/*
 * Base view for wizard screens. Opening schedules the RefreshData hook after a 0.01 second
 * LeanTween delay, and disabling cancels tweens on this gameObject. Subclasses get the hooks for
 * list locking and data refresh, plus a purchase helper that either charges the costs or sends the
 * player to the store.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.CityGirl
{
	public class PhoneWizardScreenView : PhonePanelView
	{
		[Inject]
		public PartyCreateService partyService {get; set;}

		[Inject]
		public EventFeatureStateModel eventFeatureModel {get; set;}

		[Inject]
		public FinishWizardScreenSignal finishScreenSignal {get; set;}

		[Inject]
		public CurrencyStateModel currencyModel { get; set; }

		[Inject]
		public OpenStoreSignal openStoreSignal { get; set; } 

		[Inject]
		public TutorialStateModel tutorialStateModel {get; set;}

		/// <summary>
		/// True while the tutorial named "CreateParty" is in progress.
		/// </summary>
		public bool IsInPartyTutorial { get { return tutorialStateModel.IsTutorialInProgress("CreateParty"); } }

		public ScrollRect scrollRect;

		public void DisableScroll ()
		{
			if(scrollRect != null)
			{
				scrollRect.enabled = false;
			}
		}

		/// <summary>
		/// Empty here, so subclasses decide how to lock list items. ThemesItemListView.DisableItems
		/// keeps the same excludeIndex convention.
		/// </summary>
		public virtual void DisableListInteracion (int excludeIndex)
		{
			
		}
		
		protected override void OnOpenPanel()
		{
			LeanTween.delayedCall(0.01f, RefreshData);
		}
		
		protected virtual void RefreshData()
		{
		}
		
		protected override void OnDisable()
		{
			base.OnDisable();
			LeanTween.cancel(gameObject);
		}
		
		protected virtual bool PurchasePartyWizardItem(EventFeatureData data, string type)
		{
			// All listed costs must be affordable together. On success they are deducted and the
			// same costs are recorded as a party refund, and the method returns true.
			if(currencyModel.CanPlayerAffordCosts(data.GetConfig().costs))
			{
				currencyModel.DecreaseCosts(data.GetConfig().costs);
				currencyModel.AddPartyRefund(data.GetConfig().costs);
				return true;
			}
			else
			{
				// Opens the store keyed to the first cost's currency, so this path needs at least
				// one cost, and returns false.
				openStoreSignal.Dispatch(new OpenStoreData(data.GetConfig().costs[0].type, type, data.id, data.GetConfig().name));
				return false;
			}
		}
	}
}
