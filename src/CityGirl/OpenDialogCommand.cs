/*
 * Retainable base class that injects the modality manager shared by the dialog-opening commands
 * derived from it.
 */
using TabTale.SceneManager;

namespace TabTale.CityGirl
{
public class OpenDialogCommand : RetainableCommand
{
    [Inject]
    public IModalityManager modalityManager { get; set; }    
}
}
