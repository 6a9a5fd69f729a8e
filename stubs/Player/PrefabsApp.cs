// Stand-in for the app area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the fields
// their code reads.
using TabTale.CityGirl;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildQuitDialog()
        {
            var p = Prefab("Dialogs/QuitDialogCanvas", typeof(QuitDialogView));
            var view = p.GetComponent<QuitDialogView>();
            view.uiTitle = Child<Text>(p, "Title");
            view.uiMessage = Child<Text>(p, "Message");
        }
    }
}
