/*
 * Records an energy purchase as a transaction analytics event, with the injected costs as spent
 * and the injected energy delta as Energy received.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	internal class DeltaDNAStoreBuyEnergyCommand: DeltaDNABaseCommand
	{
		[Inject]
		public List<CostData> costs {get;set;}

		[Inject]
		public int energyDelta {get;set;}

		public DeltaDNAStoreBuyEnergyCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("transaction");

			eventBuilder.AddParam("productsSpent", new Product().AddCosts(costs));
			eventBuilder.AddParam("transactionServer",GetTransactionServer());
			// energyDelta is sent unchanged as the received Energy amount, typed GRIND like cash.
			eventBuilder.AddParam("productsReceived", new Product().AddVirtualCurrency("Energy", "GRIND", energyDelta));
			eventBuilder.AddParam("transactionType", "PURCHASE");
			eventBuilder.AddParam("transactionName","BuyEnergy");

			RecordEvent(eventBuilder);
		}
	}
}
