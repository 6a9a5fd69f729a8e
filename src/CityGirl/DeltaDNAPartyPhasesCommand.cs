/*
 * Records a partyParticipantPhases analytics event for the injected phase. The switch picks extras
 * for each phase: a cycle-count parameter and diamond costs for MiniGameEnded, and rewards, total
 * and star score for Score. Execute then adds only the extras that were set, plus the party reason
 * and whether the local player owns the party, all read from PartyService.
 */
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAPartyPhasesCommand: DeltaDNABaseCommand
	{
		[Inject]
		public PartyPhase phase { get; set;}

		[Inject]
		public MissionStateModel missionStateModel { get; set;}

		[Inject]
		public PartyService partyService { get; set;}

		[Inject]
		public PartyInvitationSharedModel partyInvitationSharedModel { get; set;}

		[Inject]
		public OutfitPackConfigModel outfitPackConfigModel { get; set;}

		[Inject]
		public EventFeatureStateModel eventFeatureModel { get; set;}

		[Inject]
		public PendingRewardsStateModel pendingRewardsStateModel { get; set;}

		public DeltaDNAPartyPhasesCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("partyParticipantPhases");
			// The numeric enum value is sent alongside the readable name, so reordering PartyPhase
			// changes the reported numbers.
			int phaseNumber = (int)phase;
            string phaseName = string.Empty;
            string phaseParm1 = string.Empty;
            List<CostData> costs = null;
            List<RewardItemData> rewards = null;

            PartyData partyData = partyService.PartyData;
            // -1 means no score. Only the Score phase sets it, and the score param is added only
            // when the value is zero or more.
            int partyScore = -1;
			string reason = GetPartyReason(partyData);

			switch(phase)
			{
			case PartyPhase.Start:
                phaseName = "Start";
				break;

            case PartyPhase.Gifts:
                phaseName = "Gifts";
				break;

			case PartyPhase.MiniGameStarted:
                phaseName = "Mini Game Started";
				break;
				
			case PartyPhase.MiniGameEnded:
                phaseName = "Mini Game Ended";
				phaseParm1 = partyService.ConversationTopicCycleCount.ToString();
				// The price per continue is multiplied by the cycles minus one. For example, a
				// price of 5 with 3 cycles gives 10 diamonds, and the first cycle costs nothing
				// here. With 0 cycles the amount comes out negative.
				CostData continueCost = new CostData("Diamonds", (partyService.GetContinuePartyPrice() * (partyService.ConversationTopicCycleCount - 1)));
				costs = new List<CostData>(){continueCost};
				break;
				
			case PartyPhase.Score:
                phaseName = "Score";
				rewards = partyService.EarnedScore.endPartyReward.rewardItems;
				phaseParm1 = partyService.EarnedScore.total.ToString();
				partyScore = partyService.EarnedScore.partyStars;
				break;

			case PartyPhase.Complete:
                phaseName = "Complete";
				break;
			}

			eventBuilder.AddParam("partyID", partyData.id);
			eventBuilder.AddParam("partyPhaseNumber", phaseNumber);
			eventBuilder.AddParam("partyPhaseName", phaseName);
			// Phases without an extra parameter leave it empty, so the param is skipped.
			if (!phaseParm1.IsNullOrEmpty())
				eventBuilder.AddParam("partyPhaseParm1", phaseParm1);

			eventBuilder.AddParam("partyReason", reason);
			if (costs != null)
				eventBuilder.AddParam("productsSpent", new Product().AddCosts(costs));
			if (rewards != null)
				eventBuilder.AddParam("productsReceived", new Product().AddRewards(rewards));

			eventBuilder.AddParam("guestOrOrganizer", IsOrganizer() ? "Organizer" : "Guest");
			
			if (partyScore >= 0)
				eventBuilder.AddParam("score", partyScore);

			RecordEvent(eventBuilder);
		}

		/// <summary>
		/// Returns Task only when a mission has a host-party task and the local player owns the
		/// party. Guests always get None.
		/// </summary>
		private string GetPartyReason(PartyData data)
		{
			bool isFromTask = missionStateModel.HasMissionWithHostPartyTask();

			if (isFromTask && IsOrganizer())
			{
				return "Task";				
			}

			return "None";
		}

		private bool IsOrganizer()
		{
			return partyService.PartyData.IsOwner(partyService.GetPlayerID());
		}
	}
}
