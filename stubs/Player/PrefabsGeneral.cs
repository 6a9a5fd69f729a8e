// Stand-in for the general dialog's prefab asset (see Prefabs.cs), which the game's editor sets on GeneralDialogService:
// a blank placeholder with the view, its title and message texts, its close button and a button row template.
using TabTale;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        public const string GeneralDialogPath = "Dialogs/GeneralDialog";

        private static void BuildGeneralDialog()
        {
            var view = Prefab(GeneralDialogPath, typeof(GeneralDialogView)).GetComponent<GeneralDialogView>();
            view.title = Child<Text>(view.gameObject, "Title");
            view.message = Child<Text>(view.gameObject, "Message");
            view.closeButton = Child<Button>(view.gameObject, "Close");
            view.buttonTemplate = Child<Button>(view.gameObject, "Button");
            Child<Text>(view.buttonTemplate.gameObject, "Caption");
        }
    }
}
