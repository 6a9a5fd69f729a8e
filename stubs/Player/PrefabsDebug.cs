// Stand-in for the debug build's prefab assets (see Prefabs.cs): the debug canvas that StartCommand makes in a debug
// build (its Debug button's text) and the debug panel it opens (a blank input field, text or toggle for each of the
// panel's fields); blank placeholders holding the views and the fields their code reads.
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Prefabs
    {
        private static void BuildDebugCanvas()
        {
            var p = Prefab("Debug/DebugCanvas", typeof(RectTransform), typeof(DebugCanvas));
            p.GetComponent<DebugCanvas>().debugButtonText = Child<Text>(Child<Button>(p, "DebugButton").gameObject, "Text");

            var panel = Prefab("Debug/DebugPanelInner", typeof(RectTransform), typeof(DebugPanel)).GetComponent<DebugPanel>();
            foreach (var field in typeof(DebugPanel).GetFields())
            {
                if (field.FieldType != typeof(InputField) && field.FieldType != typeof(Text) && field.FieldType != typeof(Toggle))
                    continue;
                var part = new GameObject(field.Name, typeof(RectTransform), field.FieldType);
                part.transform.SetParent(panel.transform);
                field.SetValue(panel, part.GetComponent(field.FieldType));
            }
        }
    }
}
