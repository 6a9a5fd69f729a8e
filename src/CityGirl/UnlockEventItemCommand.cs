/*
 * Unlocks an event item for a cost. If the player can afford it, the item is unlocked in the state
 * model, the cost is deducted, the purchase sound plays and the response signal reports true.
 * Otherwise the response reports false and the store opens with the "PartyUnlockItem" tag.
 */
using UnityEngine;
using TabTale.CityGirl;

namespace TabTale.CityGirl
{
	public class UnlockEventItemCommand : BasePurchaseCommand
	{		
		[Inject] public string itemId { get; set; }
		[Inject] public CostData costData { get; set; }
		[Inject] public PlayerStateModel playerStateModel { get; set; }		
		[Inject] public UnlockEventItemResponseSignal unlockEventItemResponseSignal { get; set; }	
		[Inject] public EventFeatureStateModel eventFeatureStateModel { get; set; }
		
		public override void Execute()
		{
			if (currencyStateModel.CanPlayerAffordCost (costData)) 
			{				
				// The unlock and the deduction both happen before the response goes out, so
				// listeners such as ThemeItemView redraw against the unlocked state.
				UnlockItem ();
				currencyStateModel.DecreaseCost (costData);
				PlayPurchaseSound (true);
				unlockEventItemResponseSignal.Dispatch(itemId, true);		
			} 
			else 
			{	
				// The false response is sent before the store opens, so PartyWizard lowers its
				// blocker mask first.
				unlockEventItemResponseSignal.Dispatch(itemId, false);
				OpenStore (costData, "PartyUnlockItem", string.Empty, string.Empty);
			}
		}

		private void UnlockItem()
		{
			eventFeatureStateModel.UnlockFeatureByPurchase(itemId);
		}
	}
}
