/*
 * Opens the skills modal from its resource path with a handle that carries no data.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public class OpenSkillsDialogCommand : OpenDialogCommand
    {
        public OpenSkillsDialogCommand()
        {
        }

        public override void Execute()
        {
            modalityManager.Add(new AppModalHandle("Skills/SkillsModal"), true);
        }
    }

    public class OpenSkillsDialogSignal : strange.extensions.signal.impl.Signal
    {

    }
}
