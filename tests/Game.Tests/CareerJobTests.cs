using System.Collections.Generic;
using System.Linq;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CareerJobTests : System.IDisposable
    {
        public void Dispose()
        {
            // A finished run leaves its context as the first one, where later views would look for theirs.
            strange.extensions.context.impl.Context.firstContext = null;
        }

        [Fact]
        public void U38_APendingRewardIsCreditedOnceAndLeavesThePendingList()
        {
            using (var run = new GameRun())
            {
                var pending = run.Get<PendingRewardsStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                int cash = currency.GetQuantity(RewardType.Cash);
                var reward = pending.AddReward(RewardType.Cash, 50);

                run.Get<CollectPendingRewardSignal>().Dispatch(reward.pendingId);
                run.Get<CollectPendingRewardSignal>().Dispatch(reward.pendingId);
                GameRun.RunUntil(() => false, 5);

                Assert.Equal(cash + 50, currency.GetQuantity(RewardType.Cash));
                Assert.DoesNotContain(pending.GetState().items, r => r.pendingId == reward.pendingId);
            }
        }

        [Fact]
        public void U14_XpPastTheLevelsNeedRaisesTheLevelOnceAndRefillsEnergy()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                var levels = run.Get<LevelConfigModel>();
                int level = player.GetState().level;
                int need = levels.GetLevelConfig(level).xpToNext - player.GetState().xp;

                run.Get<CollectRewardsSignal>().Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.XP, value = need } });
                GameRun.RunUntil(() => false, 5);

                var after = player.GetState();
                Assert.Equal(level + 1, after.level);
                Assert.Equal(levels.GetLevelConfig(after.level).maxEnergy, after.energy);
            }
        }
    
        [Fact]
        public void U15_FollowersPastTheRanksNeedRaiseTheRankAndItsRewardsAreCreditedOnceCollected()
        {
            using (var run = new GameRun())
            {
                var player = run.Get<PlayerStateModel>();
                var currency = run.Get<CurrencyStateModel>();
                var collect = run.Get<CollectRewardsSignal>();
                // A new player is rank 0: the first follower makes rank 1, which has no rewards; rank 2 has.
                if (player.GetState().rank == 0)
                    collect.Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.Followers, value = 1 } });
                int rank = player.GetState().rank;
                int need = System.Math.Max(1, run.Get<RankConfigModel>().GetRankConfig(rank + 1).followers - player.GetState().followers);

                collect.Dispatch(new List<RewardItemData> { new RewardItemData { type = RewardType.Followers, value = need } });
                GameRun.RunUntil(() => false, 5);
                Assert.Equal(rank + 1, player.GetState().rank);
                Assert.Equal("Ranks/RankUpPanel", player.GetState().pendingDialog);

                // The panel's Collect: the rewards go pending, then the HUD collects them (twice here: credited once).
                var rewards = player.GetState().pendingDialogReward;
                int cash = currency.GetQuantity(RewardType.Cash), diamonds = currency.GetQuantity(RewardType.Diamonds);
                run.Get<GivePickupRewardsSignal>().Dispatch(new PickupRewardData(rewards, Vector3.zero, true));
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                run.Get<CollectPendingRewardsSignal>().Dispatch(rewards);
                GameRun.RunUntil(() => false, 5);

                Assert.NotEmpty(rewards);
                Assert.Equal(cash + rewards.Where(r => r.type == RewardType.Cash).Sum(r => r.value), currency.GetQuantity(RewardType.Cash));
                Assert.Equal(diamonds + rewards.Where(r => r.type == RewardType.Diamonds).Sum(r => r.value), currency.GetQuantity(RewardType.Diamonds));
                Assert.Empty(run.Get<PendingRewardsStateModel>().GetState().items);
            }
        }
    }
}
