/*
 * Leaves a party. It marks the party phase complete and switches to the Home scene. It then
 * restores the current outfit and the makeup worn before the party, and tells the avatar to reset
 * its makeup.
 */
using UnityEngine;
using strange.extensions.command.impl;
using TabTale.CityGirl.AvatarSystem;

namespace TabTale.CityGirl {
	public class LeavePartyCommand : Command {

		public LeavePartyCommand() {

		}

        [Inject]
        public SceneManager.ISceneManager sceneManager { get; set; }

        [Inject]
        public OutfitStateModel outfitStateModel { get; set; }

        [Inject]
        public MakeupStateModel makeupStateModel { get; set; }

        [Inject]
        public AvatarMakeupResetSignal avatarMakeupResetSignal { get; set; }

        [Inject]
        public PartyPhaseSignal partyPhaseSignal { get; set; }

        public override void Execute()
        {
			partyPhaseSignal.Dispatch(PartyPhase.Complete);
            sceneManager.SwitchScene("Home");

			// restore outfit
            outfitStateModel.BackToCurrent();
			makeupStateModel.RestoreMakeupOnEndParty();

            // Dispatched after the makeup model is restored, so listeners see the restored makeup.
            avatarMakeupResetSignal.Dispatch();
        }   
    }

	public class LeavePartySignal : strange.extensions.signal.impl.Signal
	{
	}
}
