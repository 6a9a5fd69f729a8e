using UnityEngine;

namespace TabTale.CityGirl
{
	/// <summary>
	/// The store's energy tab: the Energy sales, each giving its quantity of energy for its costs
	/// (StoreBuyEnergySignal, which also hides the store's close button); the store then closes,
	/// so the energy flies to the HUD.
	/// </summary>
	public class StoreEnergyScreenView : StoreSaleScreenView
	{
		[Inject] public StoreBuyEnergySignal storeBuyEnergySignal { get; set; }

		protected override string SaleType
		{
			get { return "Energy"; }
		}

		protected override void Buy(ResourceSaleConfigData sale, StoreItemView itemView)
		{
			storeBuyEnergySignal.Dispatch(sale.costs, sale.quantity, itemView.transform.position, GetComponentInParent<Canvas>());
			CloseDialog();
		}
	}
}
