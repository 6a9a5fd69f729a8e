using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The store's cash tab: the Cash sales, bought with StoreBuyCashSignal from the item on the
	/// store's canvas.
	/// </summary>
	public class StoreCashScreenView : StoreSaleScreenView
	{
		[Inject] public StoreBuyCashSignal storeBuyCashSignal { get; set; }

		protected override string SaleType
		{
			get { return "Cash"; }
		}

		protected override void Buy(ResourceSaleConfigData sale, StoreItemView itemView)
		{
			storeBuyCashSignal.Dispatch(sale.id, itemView.transform.position, GetComponentInParent<Canvas>());
		}
	}
}
