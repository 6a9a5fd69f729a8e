/*
 * Keeps one rating record per friend and allows at most one rating per calendar day.
 * CanVoteForPlayer compares the start of today with the start of the day stored in lastUpdate.
 * GiveRating creates or updates the record, stamps it with today's start and saves it.
 */
using System;
using System.Linq;
using TabTale;
using UnityEngine;

namespace TabTale.CityGirl
{
    public class RatingSharedModel : SharedModel<RatingSharedData>
    {
        [Inject]
        public ServerTimeService serverTime { get; set; }
        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }
        protected override bool ValidateAfterSync()
        {
            return true;
        }

        public bool CanVoteForPlayer(string friendId)
        {
            var shared = _sharedItems.FirstOrDefault(_ => _.id == friendId);
            if (shared == null)
                return true;

            var today = serverTime.GetDateStart(serverTime.GetLocalTime());
            var lastRate = serverTime.GetDateStart(ServerTimeService.ToLocal(shared.lastUpdate));

            // A strictly later day is required: a rating made earlier today gives equal day starts
            // and returns false, while a friend with no record returns true above.
            var canRate = today.CompareTo(lastRate) > 0;
            return canRate;
        }

        public bool GiveRating(string friendId, int score)
        {
            // The permission check only logs a warning; the rating is still written and saved.
            if (!CanVoteForPlayer(friendId))
                Logger.LogWarning(_loggerModule, "GiveRating: " +
                        "Attempted without permission: friendId=" + friendId +
                        " score=" + score);

            var shared = _sharedItems.FirstOrDefault(_ => _.id == friendId);
            if (shared == null)
            {
                shared = new RatingSharedData();
                shared.id = friendId;
                _sharedItems.Add(shared);
            }
            shared.score = score;
            // Storing the day start rather than the exact time keeps the check in CanVoteForPlayer
            // at whole-day granularity.
            shared.lastUpdate = serverTime.GetTodayStart();

            var saveSuccess = Save(shared);

            return saveSuccess;
        }


    }
}
