/*
 * Tracks visits between the local player and others on top of SharedModel. currentVisitData is the
 * visit being built or shown. CreateSharedVisitData creates it with the local player as guest,
 * CreateFakeVisit with the local player as host, and the setters then fill it in; some setters
 * save only once the visit has a real id. ShouldCreateNewVisit decides whether a host can be
 * visited again since the start of today and leaves the visit it compared in lastVisitData.
 * UpdateCurrentVisitDataWithLastVisit can then make that visit current.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.CityGirl
{
	public class VisitSharedModel : SharedModel<VisitSharedData>
	{
		[Inject] public ServerTimeService 		serverTime			{ get; set; }
		[Inject] public RelationSharedModel		relationSharedModel	{ get; set; }
		[Inject] public PlayerStateModel		playerStateModel	{ get; set; }
		[Inject] public SelectionPoolConfigModel selectionPool { get; set; }

		public VisitSharedData	currentVisitData;
		public VisitSharedData	lastVisitData;
		public Texture2D		selfieTexture;

		public bool AddItem(VisitSharedData sharedData, bool isCurrentVisit)
		{
			// The item is added to memory before saving, so it stays listed even if the save
			// fails.
			_sharedItems.Add(sharedData);
			if (isCurrentVisit)
			{
				currentVisitData = sharedData;
			}
			return Save(sharedData);
		}

		public void CreateFakeVisit(VisitData visitData)
		{
			currentVisitData = new VisitSharedData();
			currentVisitData.guestId = visitData.PlayerId;
			currentVisitData.hostId = PlayerId.Get();
			currentVisitData.isDisplayed = false;
			currentVisitData.grade = -1;
			
			SetHostName(playerStateModel.GetState().name);
			SetGuestName(visitData.playerState.name);
			// The id is still "0" here, so this grade stays in memory and is not saved.
			SetGrade(VisitGrades.A);
			SetVisitDate();
			
			// The "VisitPersonalMessages" pool must hold at least one item. Random.Range with int
			// bounds excludes the upper bound, so the index is valid for any non-empty list.
			var configItems = selectionPool.GetConfig("VisitPersonalMessages").items.ToList();
			SelectionPoolItem selectionItem = configItems[UnityEngine.Random.Range(0, configItems.Count())];
			currentVisitData.guestMessage = selectionItem.data;
		}

		public void SetGuestMessage(string message)
		{
			currentVisitData.guestMessage = message;

			if(currentVisitData.id != "0")
			{
				Save(currentVisitData);
			}
		}

		public VisitSharedData GetLatestVisitData(string hostId)
		{
			var filtered = _sharedItems.Where((shared) => { return shared.hostId == hostId; }).ToList();
			if (filtered.IsNullOrEmpty())
			{
				return null;
			}

			// Sorts ascending by date, with visits lacking a date placed first, so Last returns
			// the latest dated visit for the host.
			filtered.Sort((x1, x2) => 
			              {
				if (x1.visitDate.IsNullOrEmpty()) { return -1; }
				if (x2.visitDate.IsNullOrEmpty()) { return 1; }
				var d1 = ServerTimeService.ToLocal(x1.visitDate);
				var d2 = ServerTimeService.ToLocal(x2.visitDate);
				return d1.CompareTo(d2);
			});
			return filtered.Last();
		}
			
		public bool ShouldCreateNewVisit(string hostId)
		{
			// Start of the current local day; a visit counts as old only when its date is before
			// this. A visit yesterday at 23:00 allows a new one, while one today at 08:00 does
			// not.
			var startDate = serverTime.GetDateStart(serverTime.GetLocalTime());
			// The in-progress visit for this host takes precedence over stored visits.
			if (currentVisitData != null && currentVisitData.hostId == hostId)
			{
				var currentDate = ServerTimeService.ToLocal(currentVisitData.visitDate);
				var shouldCreate = startDate.CompareTo(currentDate) > 0;
				lastVisitData = currentVisitData;
				return shouldCreate;
			}

			lastVisitData = GetLatestVisitData(hostId);
			if (lastVisitData == null)
			{
				return true;
			}
			
			if (lastVisitData.visitDate.IsNullOrEmpty())
			{
				return true;
			}

			var date = ServerTimeService.ToLocal(lastVisitData.visitDate);
			var shouldCreateNew = startDate.CompareTo(date) > 0;
			return shouldCreateNew;
		}

		public bool CanGrade()
		{
			// A negative grade means not graded yet; this requires a current visit.
			return currentVisitData.grade < 0;
		}

		public void CreateSharedVisitData(VisitData visitData)
		{
			currentVisitData = new VisitSharedData();
			currentVisitData.hostId = visitData.PlayerId;
			currentVisitData.guestId = PlayerId.Get();
			currentVisitData.isDisplayed = false;
			currentVisitData.grade = -1;
		}

		public void UpdateCurrentVisitDataWithLastVisit()
		{
			// Depends on the lastVisitData left by the last ShouldCreateNewVisit call, which may
			// be null.
			currentVisitData = lastVisitData;
		}

		public void SetGrade(float grade)
		{
			currentVisitData.grade = grade;
			if (currentVisitData.id != "0")
			{
				Save(currentVisitData);
			}
		}

		public void SetImageUrl(string id, string url)
		{
			// Expects a stored visit with this id and a current visit. The URL is copied into
			// currentVisitData when it is the same visit.
			var shared = _sharedItems.FirstOrDefault(shared1 => shared1.id == id);
			shared.selfieURL = url;
			if (shared.id == currentVisitData.id)
			{
				currentVisitData.selfieURL = url;
			}
			Save(shared);
		}

		public void SetVisitDate()
		{
			var currentTime = serverTime.GetAsServerString();
			currentVisitData.visitDate = currentTime;
		}

		public void SetHostName(string hostName)
		{
			currentVisitData.hostName = hostName;
		}

		public void SetGuestName(string guestName)
		{
			currentVisitData.guestName = guestName;
		}

		public int GetPendingVisitsCount()
		{
			return GetPendingVisits().Count;
		}

		public List<VisitSharedData> GetPendingVisits()
		{
			var myPlayerId = PlayerId.Get();

			// Pending means hosted by the local player and not yet displayed.
			var ret = _sharedItems.Where(shared => shared.hostId == myPlayerId && shared.isDisplayed == false);

			return ret.ToList();
		}


		public void MarkAsDisplayed(string id)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == id);
			if (shared == null)
			{
				Logger.LogError("MarkAsDisplayed: Not visit shared item found for id: " + id);
				return;
			}

			shared.isDisplayed = true;
			Save(shared);
		}
	}
}
