/*
 * Shows the price of an extra party slot and asks for that slot to be bought. The price list comes
 * from the event feature model each time the view refreshes. Its first entry is shown in the cost
 * box, and the whole list is sent with the purchase request. A successful purchase response opens
 * the phone on the party wizard screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
public class AddPartySlotView : GameView
{
    public CostBoxView costBox;
    List<CostData> _slotPrice;

    [Inject]
    public EventFeatureStateModel eventFeatureModel { get; set; }

    [Inject]
    public PurchaseSlotRequestSignal purchaseSlotRequestSignal { get; set; }
    [Inject]
    public PurchaseSlotResponseSignal purchaseSlotResponseSignal { get; set; }
    [Inject]
    public OpenPhoneSignal openPhoneSignal { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();
        UpdateView ();
        purchaseSlotResponseSignal.AddListener(OnAddSlotResponse);
    }

    protected override void RemoveListeners()
    {
        purchaseSlotResponseSignal.RemoveListener(OnAddSlotResponse);
        base.RemoveListeners();
    }

	private void OnEnable()
	{
		UpdateView ();
	}

	private void OnAddSlotResponse(bool success)
	{
		if (success)
		{
            openPhoneSignal.Dispatch(PhoneModalView.Screens.PartyWizard);
		}
	}

    private void UpdateView ()
    {
        _slotPrice = eventFeatureModel.GetExtraEventCost();
        costBox.SetData(_slotPrice [0]);
    }

    public void OnAddSlotClick()
    {
        // No purchase request is sent until UpdateView has stored a price list.
        if (_slotPrice == null)
            return;

        purchaseSlotRequestSignal.Dispatch(_slotPrice);
    }
}
}
