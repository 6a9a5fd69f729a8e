/*
 * Buys a makeup item. If its costs are affordable, the command deducts them, selects the item,
 * updates missions, announces completion and plays a sound; otherwise it opens the store with the
 * item's id and name.
 */
namespace TabTale.CityGirl
{
	using strange.extensions.command.impl;

	public class PurchaseMakeUpCommand : BasePurchaseCommand
	{
		[Inject]
		public MakeupItemConfigData itemData { get; set; }

		[Inject]
		public CategoryConfigModel categoryModel { get; set; }

		[Inject]
		public MakeupStateModel makeUpModel { get; set; }

		[Inject]
		public MissionStateModel missionStateModel { get; set; }

		[Inject]
		public PurchaseMakeUpCompleteSignal purchaseMakeUpCompleteSignal { get; set; }

		public override void Execute()
		{
			if (!currencyStateModel.CanPlayerAffordCosts(itemData.costs))
			{
				OpenStore(itemData.costs, "MakeUp", itemData.id, itemData.name);
			}
			else
			{
				currencyStateModel.DecreaseCosts(itemData.costs);
				makeUpModel.SelectMakeUp(itemData, true);
				missionStateModel.UpdateMakeupPurchase(itemData);
				purchaseMakeUpCompleteSignal.Dispatch(itemData);

				// The sound depends on the first cost only: a free cost passes false, and any
				// other cost passes whether it is diamonds.
				CostData cost = itemData.costs[0];
				if (CostData.IsFree(cost))
				{
					PlayPurchaseSound(false);
				}
				else
				{
					PlayPurchaseSound(CostData.IsDiamonds(cost));
				}
			}
		}
	}
}
