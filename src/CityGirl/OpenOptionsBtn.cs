/*
 * A button whose click adds the options modal to the injected modality manager.
 */
using UnityEngine;


namespace TabTale.CityGirl
{
    public class OpenOptionsBtn : GameView
    {
        [Inject] public IModalityManager modalityManager { get; set; }

        public void OnClick()
        {
            modalityManager.Add(new AppModalHandle("Options/OptionsModal"), true);
        }
    }
}
