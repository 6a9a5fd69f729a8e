/*
 * Queues the profile panel through the inherited modality manager, passing true as the second
 * argument.
 */
using TabTale;

namespace TabTale.CityGirl
{
    public class OpenProfileDialogCommand : OpenDialogCommand
    {

        public override void Execute()
        {
            this.modalityManager.Add(new AppModalHandle("Profile/ProfilePanel"), true);
        }
    }
}
