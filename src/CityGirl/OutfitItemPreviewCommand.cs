/*
 * Previews outfit items on the character. Execute first reverts to the current outfit. It then
 * previews one item through PreviewItem or several through PreviewItems, and skips the preview
 * when the single requested item is already owned.
 */
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class OutfitItemPreviewCommand : Command {
        [Inject] public IList<string> itemsId { get; set; }

        [Inject] public OutfitStateModel outfitStateModel { get; set; }
        [Inject] public InventoryStateModel inventoryStateModel { get; set; }

        [Inject] public OutfitItemConfigModel outfitItemConfigModel { get; set; }

        [Inject] public BackToCurrentOutfitSignal backToCurrentOutfitSiganl { get; set; }

        public override void Execute() {
            backToCurrentOutfitSiganl.Dispatch();

            // An owned single item leaves the outfit reverted. With two or more ids, owned items
            // are still previewed.
            if (itemsId.Count == 1 && inventoryStateModel.HasAnyOfItems(itemsId)) {
                return;
            }

            // An empty list does not count as single, so it goes to PreviewItems.
            var isSinglePreview = itemsId.Count == 1;
            if (isSinglePreview) {
                outfitStateModel.PreviewItem(itemsId[0]);
            } else {
                outfitStateModel.PreviewItems(itemsId.ToList() );
            }
        }
    }

    // =======================================================================
    public class OutfitItemPreviewSignal : Signal<IList<string>> {
    }
}
