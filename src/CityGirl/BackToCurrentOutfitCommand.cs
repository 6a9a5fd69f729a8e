/*
 * Puts the outfit model back to its current outfit by calling BackToCurrent when the command
 * executes.
 */
using strange.extensions.command.impl;

namespace TabTale.CityGirl {
    // =======================================================================
    public class BackToCurrentOutfitCommand : Command {
        [Inject] public OutfitStateModel outfitStateModel { get; set; }

        public override void Execute() {
            outfitStateModel.BackToCurrent();
        }
    }
}
