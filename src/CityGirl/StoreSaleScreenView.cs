using System.Collections.Generic;
using System.Linq;

namespace TabTale.CityGirl
{
	/// <summary>
	/// A store tab of the resource_sale_config sales of one type, each priced by its first cost. A
	/// tap buys the sale when the player can afford its costs; otherwise the diamonds tab opens.
	/// </summary>
	public abstract class StoreSaleScreenView : StoreScreenView
	{
		[Inject] public ResourceSaleConfigModel resourceSaleConfigModel { get; set; }
		[Inject] public OpenIAPPanelSignal openIAPPanelSignal { get; set; }

		protected abstract string SaleType { get; }

		protected abstract void Buy(ResourceSaleConfigData sale, StoreItemView itemView);

		protected override List<StoreItemData> CreateStoreDataList()
		{
			return resourceSaleConfigModel.GetSalesOfType(SaleType)
				.Select(sale => new StoreItemData(sale.id, sale.costs[0].value, sale.quantity)).ToList();
		}

		protected override void HandleclickEvent(StoreItemView itemView)
		{
			var sale = resourceSaleConfigModel.GetConfig(itemView.GetId(), true);
			if (!currencyStateModel.CanPlayerAffordCosts(sale.costs)) {
				openIAPPanelSignal.Dispatch();
				return;
			}
			Buy(sale, itemView);
		}
	}
}
