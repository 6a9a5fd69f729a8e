// Stand-in for the app area's prefab assets (see Prefabs.cs): blank placeholders holding the views and the fields
// their code reads.
using TabTale.CityGirl;
using UnityEngine;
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

        private static void BuildChooseUserNameDialog()
        {
            var p = Prefab("Tutorial/ChooseUserNameDialog", typeof(ChooseUserNameDialogView));
            var view = p.GetComponent<ChooseUserNameDialogView>();
            view.inputField = Child<InputField>(p, "Input");
            view.placeHolder = Child<Text>(p, "Placeholder");
            view.caretText = new GameObject("Caret", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            view.caretText.transform.SetParent(p.transform);
        }
    }
}
