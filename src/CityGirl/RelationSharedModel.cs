/*
 * Keeps the local player's relations with other players in memory on top of SharedModel, changing
 * each relation's status in place and persisting every change through Save. Invite, AcceptInvite,
 * DeclineInvite and DeleteRelation look the relation up by id and dispatch their signal only when
 * the save succeeds. lastDiaplyedRelationUpdate marks when relations were last checked:
 * ValidateInit sets it on load, and after each sync ValidateAfterSync compares every relation's
 * lastUpdate with it to raise one live notification. Lookups return clones, so callers cannot
 * change the stored items.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.CityGirl
{
	public class RelationSharedModel : SharedModel<RelationSharedData>
	{
		[Inject] public RelationInviteSignal		relationInviteSignal		{ get; set; }
		[Inject] public RelationAcceptInviteSignal 	relationAcceptInviteSignal	{ get; set; }
		[Inject] public RelationDeleteSignal		relationDeleteSignal		{ get; set; }
		[Inject] public RelationDeclineInviteSignal	relationDeclineInviteSignal	{ get; set; }

		[Inject] public RelationLiveNotificationSignal	relationLiveNotificationSignal	{ get; set; }

		[Inject] public ServerTimeService serverTime { get; set; }
		[Inject] public RankConfigModel	  rankConfigModel { get; set; }

		[Inject] public RelationUpdateDisplayedSignal relationUpdateDisplayedSignal { get; set; }

		/// <summary>
		/// Time of the last display check; ValidateAfterSync treats relations whose lastUpdate is
		/// later than this as new.
		/// </summary>
		private DateTime lastDiaplyedRelationUpdate;

		protected override bool ValidateInit()
		{
			var now = serverTime.GetLocalTime();
			lastDiaplyedRelationUpdate = now;
			var nowStr = serverTime.ToServerString(now);

			// Stamps relations that have no lastUpdate with the current time and pulls any
			// lastUpdate later than now back to now. This way nothing loaded at start-up counts as
			// newer than the marker set above.
			foreach (var shared in _sharedItems)
			{
				if (shared.lastUpdate == string.Empty)
				{
					shared.lastUpdate = nowStr;
					Save(shared);
					continue;
				}

				var lastUpdate = ServerTimeService.ToLocal(shared.lastUpdate);
				if (lastUpdate.CompareTo(lastDiaplyedRelationUpdate) == 1)
				{
					shared.lastUpdate = nowStr;
					Save(shared);
				}
			}
			return true;
		}

		protected override bool ValidateAfterSync ()
		{
			bool found_new_invite = false;
			bool found_new_friend = false;
			bool found_new_reject = false;

			foreach (var shared in _sharedItems)
			{
				// Only relations updated after the marker count; their status decides which flag
				// is set, and other statuses are ignored.
				if (ServerTimeService.ToLocal(shared.lastUpdate).CompareTo(lastDiaplyedRelationUpdate) == 1)
				{
					if (shared.status == RelationStatus.PendingInvite)
					{
						found_new_invite = true;
					}
					else if (shared.status == RelationStatus.Friend)
					{
						found_new_friend = true;
					}
					else if (shared.status == RelationStatus.PendingRejected)
					{
						found_new_reject = true;
					}
				}
			}

			// The marker moves to now whether or not anything was found, so the next sync does not
			// report the same updates again.
			lastDiaplyedRelationUpdate = serverTime.GetLocalTime();

			// One notification covers all three kinds; the flags themselves are not passed on.
			if (found_new_invite || found_new_friend || found_new_reject)
			{
				relationLiveNotificationSignal.Dispatch();
			}

			return true;
		}

		public int GetPendingNotificationsCount()
		{
			// Counts relations not yet displayed whose status is PendingInvite, PendingRejected or
			// Friend.
			var fp = from shared in _sharedItems where !shared.isDisplayed select shared;

			var visible = from shared in fp where shared.status == RelationStatus.PendingInvite || shared.status == RelationStatus.PendingRejected || shared.status == RelationStatus.Friend select shared;

			return visible.Count();
		}

		public RelationSharedData GetRelation(string id)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == id);

			if (shared == null)
			{
				return null;
			}
			return shared.Clone() as RelationSharedData;
		}

		public List<RelationSharedData> GetRelationsOfStatus(RelationStatus status, bool omitUndisplayed = false)
		{
			var some_relations = from shared in _sharedItems where shared.status == status select shared;
			// With omitUndisplayed false, every relation of the status is kept; with true, only
			// displayed ones are kept.
			var selected = from shared in some_relations where !omitUndisplayed || shared.isDisplayed == true select shared;
			var cloned = from shared in selected select shared.Clone() as RelationSharedData;

			return cloned.ToList();
		}

		public List<RelationSharedData> GetFriends(bool omitUndisplayed = false)
		{
			return GetRelationsOfStatus(RelationStatus.Friend, omitUndisplayed);
		}

		public List<RelationSharedData> GetFacebookFriends(bool omitUndisplayed = false)
		{
			return GetRelationsOfStatus(RelationStatus.FBFriend, omitUndisplayed);
		}

		public List<RelationSharedData> GetInvites()
		{
			return GetRelationsOfStatus(RelationStatus.Invite);
		}


		public List<RelationSharedData> GetPendingInvites(bool omitUndisplayed = false)
		{
			return GetRelationsOfStatus(RelationStatus.PendingInvite, omitUndisplayed);
		}

		public List<RelationSharedData> GetRejected()
		{
			return GetRelationsOfStatus(RelationStatus.Rejected);
		}

		public List<RelationSharedData> GetPendingRejected(bool omitUndisplayed = false)
		{
			return GetRelationsOfStatus(RelationStatus.PendingRejected, omitUndisplayed);
		}

		public List<RelationSharedData> GetRecentInteracted()
		{
			return GetRelationsOfStatus(RelationStatus.RecentInteracted);
		}

		public int GetSharedCount()
		{
			// Counts relations whose status is Invite, PendingInvite, Friend or FBFriend.
			return _sharedItems.Count(CanDisplayInPhoneList);
		}

		public int GetVisitableCount()
		{
			// Of those, counts the ones VisitSharedModel allows a new visit for. Each check
			// overwrites VisitSharedModel.lastVisitData.
			return _sharedItems.Where(CanDisplayInPhoneList).Count(ShouldCreateNewVisit);
		}

		public bool CanDisplayInPhoneList(RelationSharedData data)
		{
			switch (data.status)
			{
				case (RelationStatus.Invite):
				case (RelationStatus.PendingInvite):
				case (RelationStatus.Friend):
				case (RelationStatus.FBFriend):
					return true;
				default:
					return false;
			}
		}

		public bool CanVisit(RelationSharedData data)
		{
			switch (data.status)
			{
				case (RelationStatus.Friend):
				case (RelationStatus.FBFriend):
					return true;
				default:
					return false;
			}
		}

		[Inject]
		public VisitSharedModel visitSharedModel
		{
			get;
			set;
		}

		public bool ShouldCreateNewVisit(RelationSharedData data)
		{
			return visitSharedModel.ShouldCreateNewVisit(data.id);
		}


		public void MarkAsDisplayed(RelationStatus statusToMark)
		{
			var relations_to_mark = _sharedItems.Where(shared => shared.status == statusToMark);
			// Signals only relations that were not displayed yet, but saves every relation of the
			// status, including ones already displayed.
			foreach (var shared in relations_to_mark)
			{
				if (!shared.isDisplayed)
				{
					relationUpdateDisplayedSignal.Dispatch(shared.id, shared.status);
				}
				shared.isDisplayed = true;
				Save(shared);
			}
		}

		public bool CreateRecentInteractedRelation(string friendId, string name, int level, int followers, int rank)
		{
			// Any existing relation with this id blocks creation and returns false, whatever its
			// status, including Deleted.
			var shared = _sharedItems.FirstOrDefault(item => item.id == friendId);
			if (shared != null)
			{
				return false;
			}

			shared = new RelationSharedData();
			shared.id = friendId;
			shared.status = RelationStatus.RecentInteracted;
			shared.isDisplayed = true;
			shared.isAbused = false;
			shared.isRewarded = false;
			shared.name = name;
			shared.level = level;
			shared.followers = followers;

			shared.rank = rank;
			shared.xp = 0;
			shared.lastUpdate = serverTime.GetAsServerString();
			_sharedItems.Add(shared);
			var success = Save(shared);

			// Caps recent relations at 50. They are sorted descending by the lastUpdate string,
			// and everything after the first 50 is marked Deleted; with 52 recent relations, the
			// two with the lowest lastUpdate strings are deleted. Only the new item's save result
			// is returned.
			var recentInteracted = _sharedItems.Where((shared2) => shared2.status == RelationStatus.RecentInteracted);
			if (recentInteracted.Count() > 50)
			{
				var olderThanFifty = recentInteracted.OrderByDescending((shared2) => { return shared2.lastUpdate; }).Skip(50);
				foreach (var item in olderThanFifty)
				{
					SetRelationStatus(item, RelationStatus.Deleted);
				}
			}
			return success;
		}

		public bool Invite(string friendId, PlayerStateData data)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == friendId);

			bool success;

			if (shared == null)
			{
				// A missing relation can only be created from player state; without it nothing
				// happens.
				if (data == null)
				{
					return false;
				}

				shared = new RelationSharedData();
				shared.id = friendId;
				shared.status = RelationStatus.Invite;
				shared.isDisplayed = false;
				shared.isAbused = false;
				shared.isRewarded = false;
				// state data
				shared.name = data.name;
				shared.level = data.level;
				shared.followers = data.followers;

				shared.rank = data.rank;
				shared.xp = data.xp;
				shared.lastUpdate = serverTime.GetAsServerString();
				_sharedItems.Add(shared);
				success = Save(shared);
				if (success)
				{
					relationInviteSignal.Dispatch(friendId);
				}
				return success;
			}

			success = false;

			// For an existing relation, isRewarded is set in memory in every case but is saved
			// only if the status change below runs.
			shared.isRewarded = true;

			// Only a RecentInteracted relation is promoted to Invite; any other existing status
			// returns false.
			if (shared.status == RelationStatus.RecentInteracted)
			{
				success = SetRelationStatus(shared, RelationStatus.Invite);
				if (success)
				{
					relationInviteSignal.Dispatch(friendId);
				}
			}

			return success;
		}

		public bool AcceptInvite(string friendId)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == friendId);
			if (shared == null)
			{
				return false;
			}

			var success = false;
			// Only a PendingInvite becomes Friend; other statuses return false without saving.
			if (shared.status == RelationStatus.PendingInvite)
			{
				success = SetRelationStatus(shared, RelationStatus.Friend);
			}

			if (success)
			{
				relationAcceptInviteSignal.Dispatch(friendId);
			}

			return success;
		}

		public void DebugInstaFriends()
		{
			// Turns every Invite straight into Friend and saves each one, without dispatching any
			// signal.
			var all_invites = _sharedItems.Where(shared => shared.status == RelationStatus.Invite);
			foreach (var shared in all_invites)
			{
				shared.status = RelationStatus.Friend;
				Save(shared);
			}
		}

		public bool DeclineInvite(string friendId)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == friendId);

			if (shared == null)
			{
				return false;
			}

			var success = false;
			// As in AcceptInvite, only a PendingInvite changes, here to Declined.
			if (shared.status == RelationStatus.PendingInvite)
			{
				success = SetRelationStatus(shared, RelationStatus.Declined);
				
			}

			if (success)
			{
				relationDeclineInviteSignal.Dispatch(friendId);
			}

			return success;
		}
		
		public bool DeleteRelation(string friendId)
		{
			var shared = _sharedItems.FirstOrDefault(item => item.id == friendId);

			if (shared == null)
			{
				return false;
			}

			// A relation of any status can be deleted; it stays in memory with status Deleted
			// rather than being removed.
			var success = SetRelationStatus(shared, RelationStatus.Deleted);

			if (success)
			{
				relationDeleteSignal.Dispatch(friendId);
				return true;
			}

			return false;
		}

		private bool SetRelationStatus(RelationSharedData relation, RelationStatus newStatus)
		{
			// The status changes in memory even when the save fails; the return value is the DAL
			// result.
			relation.status = newStatus;
			return Save(relation);
		}

		public bool IsRecent(string friendId)
		{
			// True only when a relation with this id exists and is RecentInteracted.
			var count = _sharedItems.Count(item => item.status == RelationStatus.RecentInteracted && item.id == friendId);
			return count > 0;
		}
	}


	/// <summary>
	/// Carries the friend id. This signal and the accept, decline and delete signals are dispatched
	/// only after a successful save.
	/// </summary>
	public class RelationInviteSignal : Signal<string /*friendId*/>
	{
	}

	public class RelationAcceptInviteSignal : Signal<string /*friendId*/>
	{
	}

	public class RelationDeclineInviteSignal : Signal<string/*friendId*/>
	{
	}
	
	public class RelationDeleteSignal : Signal<string /*friendId*/>
	{
	}

	/// <summary>
	/// Has no payload; ValidateAfterSync dispatches it once per sync that finds new relations.
	/// </summary>
	public class RelationLiveNotificationSignal : Signal
	{
	}
}
