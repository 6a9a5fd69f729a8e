/*
 * Records a partyCreated analytics event describing a new party. It reports the party's settings,
 * its guest count without the owner, the suggested outfit if it was bought, the total costs, and a
 * reason for creating the party. The reason is derived from tutorial and mission state in
 * GetPartyReason.
 */
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.command.impl;
using TabTale;
using DeltaDNA;

namespace TabTale.CityGirl
{
	public class DeltaDNAPartyCreatedCommand: DeltaDNABaseCommand
	{
		[Inject]
		public PartyData partyData { get; set;}

		[Inject]
		public MissionStateModel missionStateModel { get; set;}

		[Inject]
		public PartyCreateService partyCreateService { get; set;}

		[Inject]
		public OutfitPackConfigModel outfitPackConfigModel { get; set;}

		[Inject]
		public TutorialStateModel tutorialStateModel { get; set;}
		
		public DeltaDNAPartyCreatedCommand()
		{
		}

		public override void Execute ()
		{
			GameEvent eventBuilder = new GameEvent("partyCreated");

			eventBuilder.AddParam("partyID", partyData.id);
			eventBuilder.AddParam("partyTheme", partyData.theme);
			eventBuilder.AddParam("partyCatering", partyData.catering);
			eventBuilder.AddParam("partyDressCode", partyData.dressCode);
			eventBuilder.AddParam("partyGuests", partyData.GetGuestsWithoutOwner().Count);
			eventBuilder.AddParam("randomGuests", partyData.AreRandomGuestsInvited());
			// Defaults to "No". The outfit id is reported only when the suggested outfit was both
			// bought and present.
			string outfitId = "No";
			if (partyCreateService.didBuySuggestedOutfit && partyCreateService.suggestedOutfitData != null)
				outfitId = partyCreateService.suggestedOutfitData.id;
			eventBuilder.AddParam("partyOutfit", outfitId);
			eventBuilder.AddParam("partyReason", GetPartyReason(partyData));
			List<CostData> costs = partyCreateService.GetPartyTotalCosts();
			// When there are no costs, productsSpent is left out entirely rather than sent as an
			// empty product.
			if (!costs.IsNullOrEmpty())
				eventBuilder.AddParam("productsSpent", new Product().AddCosts(costs));
			
			RecordEvent(eventBuilder);
		}

		/// <summary>
		/// The tutorial check comes first. For example, a party made during the active party
		/// tutorial reports Tutorial even if a mission also has a create-party task.
		/// </summary>
		private string GetPartyReason(PartyData data)
		{
			if (tutorialStateModel.IsPartyTutorialActive)
			{
				return "Tutorial";
			}
			
			bool isFromTask = missionStateModel.HasMissionWithCreatingPartyTask();

			if (isFromTask)
			{
				return "Task";				
			}
			
			return "None";
		}
	}
}
