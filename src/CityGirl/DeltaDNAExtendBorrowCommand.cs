/*
 * Records a "transaction" analytics event for extending a borrowed item. The injected cost is the
 * only spent product and the received product is empty, and the event is labelled as a PURCHASE
 * named "ExtendBorrowedItem".
 */
using DeltaDNA;
using TabTale.CityGirl;
using strange.extensions.injector.api;
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class DeltaDNAExtendBorrowCommand : DeltaDNABaseCommand
    {
        [Inject]
        public InventoryItemData inventoryItemData { get; set; }

        [Inject]
        public float extendTime { get; set; }

        [Inject]
        public CostData costData { get; set; }

        public override void Execute()
        {
            var builder = new GameEvent("transaction");
            // The single cost is wrapped in a one-item list because AddCosts is given a list of
            // costs.
            builder.AddParam("productsSpent", new DeltaDNA.Product().AddCosts(new List<CostData> { costData }));
            builder.AddParam("transactionServer", GetTransactionServer());

            var productsReceived = new DeltaDNA.Product();
            builder.AddParam("productsReceived", productsReceived);
            builder.AddParam("transactionType", "PURCHASE");
            builder.AddParam("transactionName", "ExtendBorrowedItem");

            RecordEvent(builder);
        }
    }
}
