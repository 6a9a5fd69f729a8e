/*
 * Walks the player through scrolling the outfit list, opening a shop item's tag and buying it,
 * tracking progress in a small state machine. It starts in WaitForScroll with dresses unclickable
 * and a scroll hand; a finished drag switches to HandsOnDresses with dresses clickable and hands
 * on all of them. Opening a tag moves to ShopTagOpen with a hand on the buy button, closing it
 * returns to HandsOnDresses, and a completed purchase enters Buy and finishes the step two seconds
 * later. The missions side panel stops handling inner popup events for the whole step and is
 * restored when listeners are removed.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
	public class TutorialViewOutfitCommand : TutorialStepCommand
    {
		/// <summary>
		/// Current phase; read only when a tag closes, to decide whether to return to the dress
		/// hands.
		/// </summary>
		private State _state;
		private MissionsSidePanelView _missionsSidePanelView;

		public enum State	 {
			WaitForScroll,
			HandsOnDresses,
			ShopTagOpen,
			Buy,
		}

		[Inject]
		public InnerPopupToggleSignal toggleTagSignal {get;set;}

		[Inject]
		public DragChangedSignal dragChangedSignal {get;set;}

		[Inject] 
		public OutfitItemBuyCompleteSignal outfitItemBuyCompleteSignal {get;set;}

		[Inject]
		public OutfitItemBuySignal outfitItemBuySignal {get; set;}

		[Inject]
		public ToggleMissionViewSignal toggleMissionViewSignal {get;set;}

		public override void DoExecute ()
		{
			base.DoExecute ();

			toggleTagSignal.AddListener (OnShopTagToggled);

			_missionsSidePanelView = FindObjectOfType<MissionsSidePanelView> ();
			// Turned off here and turned back on in RemoveListeners.
			_missionsSidePanelView.ToggleListenerForInnerPopupEvents (false);
			WaitForScroll ();
		}

		private void WaitForScroll()
		{
			_state = State.WaitForScroll;

			ToggleDressesClickable(false);
			ToggleScrollArrow (true);
			HideConversation ();
			ShowHelpConversation (0);
			EnableScrolling ();
			// The drag listener is removed again in ClearScrollViews once a drag finishes, so
			// later drags do not restart the dress hands.
			dragChangedSignal.AddListener (OnDragChanged);
			ShowHand (TutorialHand.Location.ScrollLeft);
		}

		private void ClearScrollViews()
		{
			HideActiveHand ();
			HideConversation ();
			dragChangedSignal.RemoveListener (OnDragChanged);
			ToggleScrollArrow (false);
		}

		private void ToggleScrollArrow(bool show)
		{
			_elementsManager.GetElement ("ScrollArrow").SetActive(show);
		}

		private void OnDragChanged(bool didFinish)
		{
			// Only a finished drag advances; drag updates with didFinish false are ignored.
			if (didFinish) {
				ClearScrollViews ();
				
				ShowHandsOnDresses ();
			}
		}

		private void ShowHandsOnDresses()
		{
			_state = State.HandsOnDresses;
			ToggleDressesClickable(true);
			// Shows every SelectDress hand at once rather than the single active hand, which is
			// why ClearHandsOnDressViews hides them all.
			_handManager.ShowAllHandsOfType(TutorialHand.Location.SelectDress);
			ShowHelpConversation (1);
		}

		private void ClearHandsOnDressViews()
		{
			if (_handManager != null) {
				_handManager.HideAll ();
			}
		}

		private void OnShopTagToggled(bool isOpen, Vector3 tagPosition)
		{
			if (isOpen) {
				ClearHandsOnDressViews ();
				HandleOpenTag ();
			} else if (_state == State.ShopTagOpen) {
				ClearOpenTagViews ();

				ShowHandsOnDresses ();
			}
		}

		private void HandleOpenTag()
		{
			_state = State.ShopTagOpen;
			ShowHand (TutorialHand.Location.BuyButton);
			HideConversation ();

			// Added each time a tag opens and removed on the first completed purchase.
			outfitItemBuyCompleteSignal.AddListener (OnBuyItemComplete);
		}

		private void ClearOpenTagViews()
		{
			HideActiveHand ();
		}

		private void OnBuyItemComplete(OutfitItemConfigData data)
		{
			// Unsubscribed first so a later purchase cannot run this handler again.
			outfitItemBuyCompleteSignal.RemoveListener (OnBuyItemComplete);

			_state = State.Buy;
			ClearOpenTagViews ();
			ShowTooltip ();
			DisableScrolling ();
			HideConversation ();

			ToggleDressesClickable (false);

			// Finishes the step two seconds after the purchase, with scrolling and dress clicks
			// already disabled.
			LeanTween.delayedCall(2f, ExecuteFinalStep);
		}

		public override void Cleanup ()
		{
			if (_handManager != null) {
				_handManager.HideAll ();
			}

			base.Cleanup ();
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners ();

			toggleTagSignal.RemoveListener (OnShopTagToggled);
			dragChangedSignal.RemoveListener (OnDragChanged);
			outfitItemBuyCompleteSignal.RemoveListener (OnBuyItemComplete);

			if (_missionsSidePanelView != null) {
				_missionsSidePanelView.ToggleListenerForInnerPopupEvents (true);
			}
		}


		private void ToggleDressesClickable(bool toggle)
		{
			// Requires a TutorialToggleShopItems in the scene, since the result is used without a
			// check.
			var toggleClickables = FindObjectOfType<TutorialToggleShopItems> ();
			if (toggle) {
				toggleClickables.EnableShopItems ();
			} else {
				toggleClickables.DisableShopItems ();
			}
		}

	}



}
