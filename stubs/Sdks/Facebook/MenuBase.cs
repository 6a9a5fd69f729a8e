// Stands in for the base of the Facebook SDK's example menus (Facebook.Unity.Example): a
// MonoBehaviour that draws its page in OnGUI. The engine stand-in's immediate-mode GUI is inert,
// so no field is edited, no button is ever pressed, and results are only logged.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
        }

        protected void LabelAndTextField(string label, ref string text)
        {
        }

        protected bool Button(string label)
        {
            return false;
        }

        protected void HandleResult(IResult result)
        {
            Debug.Log(result == null ? "null result" : result.ToString());
        }
    }
}
