/*
 * A payload-free signal, and a command that adds the fashion faceoff rank panel to the modality
 * manager when executed.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
    public class OpenFaceoffPanelCommand : OpenDialogCommand
    {
        public override void Execute()
        {
            modalityManager.Add(new AppModalHandle("Party/FashionFaceoff/FashionFaceoffRankPanel"), true);
        }
    }

    public class OpenFaceoffPanelSignal : Signal
    {
    }
}
