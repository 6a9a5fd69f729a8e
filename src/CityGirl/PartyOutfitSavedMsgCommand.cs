/*
 * Handles the party-outfit-saved message by dispatching the completion signal right away, with no
 * payload. Execute shows no dialog and does not touch party state. Listeners of
 * PartyOutfitSavedMsgCompleteSignal therefore take over as soon as this command runs.
 */
using UnityEngine;
using strange.extensions.command.impl;

namespace TabTale.CityGirl
{
	public class PartyOutfitSavedMsgCommand : Command
	{
		public FinishPartyOutfitCommand c;
		IModalHandle _modalgHnd;

		public PartyOutfitSavedMsgCommand()
		{
		}

		[Inject]
		public PartyCreateService partyService { get; set; }

		[Inject]
		public IGeneralDialogService generalDialog { get; set; }

		[Inject]
		public TextConfigModel textConfigModel { get; set; }

		[Inject]
		public OpenPhoneSignal openPhoneSignal { get; set; }

		[Inject]
		public PlayerStateModel playerStateModel { get; set; }

		[Inject]
		public RelationSharedModel RelationSharedModel { get;set;}

		[Inject]
		public PartyAcceptanceDoneSignal partyAcceptanceDoneSignal { get; set; }

		[Inject]
		public PartyOutfitSavedMsgCompleteSignal partyOutfitSavedMsgCompleteSignal { get; set; }

		public override void Execute()
		{
			partyOutfitSavedMsgCompleteSignal.Dispatch();
		}
	}

	public class PartyOutfitSavedMsgSignal : strange.extensions.signal.impl.Signal{ }

	/// <summary>
	/// The completion signal dispatched by PartyOutfitSavedMsgCommand. It carries no data.
	/// </summary>
	public class PartyOutfitSavedMsgCompleteSignal : strange.extensions.signal.impl.Signal{ }
}
