/*
 * Queues the choose-user-name tutorial dialog through the inherited modality manager, passing true
 * as the second argument.
 */
using TabTale;

namespace TabTale.CityGirl
{
    public class OpenChooseUserNameDialogCommand : OpenDialogCommand
    {
        public override void Execute()
        {
            this.modalityManager.Add(new AppModalHandle("Tutorial/ChooseUserNameDialog"), true);
        }
    }
}
