/*
 * Opens the quit dialog by loading the QuitDialogCanvas prefab through the asset manager and
 * instantiating it. ShowDialog is a separate path: it shows a general dialog with a caller-given
 * title, message and optional image prefab, plus a Quit button and a Cancel button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class OpenQuitDialogCommand : OpenDialogCommand
    {
        static System.Action cdg;

        public OpenQuitDialogCommand() { }

        [Inject]
        public IGeneralDialogService generalDialog { get; set; }

        [Inject]
        public TextConfigModel textConfigModel { get; set; }

        [Inject]
        public AssetManagement.IAssetManager assetManager { get; set; }

        protected void ShowDialog(string title, string message, string imgPrefabPath = null)
        {
            GeneralDialogData data = new GeneralDialogData();
            data.title = title;
            data.message = message;
            data.imagePrefabPath = imgPrefabPath;
            data.buttons = new List<BasicDialogButtonData>();
            data.buttons.Add(
                new DialogButtonData("Quit", () =>
                  {
                      // Pressing Quit exits the application through ApplicationUtils.
                      ApplicationUtils.Quit();
                  })
            );
            data.buttons.Add(
                 new BasicDialogButtonData("Cancel")
             );

            // The returned handle is tagged with the id "quitDialog".
            IModalHandle hnd = generalDialog.Show(data, true, false, -1);
            hnd.Id = "quitDialog";
        }

        public override void Execute()
        {
            var quitDialog = assetManager.GetResource<GameObject>("Dialogs/QuitDialogCanvas");
            GameObject.Instantiate(quitDialog);
        }
    }

    public class OpenQuitDialogSignal : strange.extensions.signal.impl.Signal { }
}
