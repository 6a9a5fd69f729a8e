using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class CareerJobTests
    {
        public CareerJobTests()
        {
            // A finished run leaves its initializer in this static, Done, with no application: GameRun would wait on it.
            TabTale.GameApplication.GameInitializer = null;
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

                run.Get<CollectRewardsSignal>().Dispatch(new System.Collections.Generic.List<RewardItemData> { new RewardItemData { type = RewardType.XP, value = need } });
                GameRun.RunUntil(() => false, 5);

                var after = player.GetState();
                Assert.Equal(level + 1, after.level);
                Assert.Equal(levels.GetLevelConfig(after.level).maxEnergy, after.energy);
            }
        }
    }
}
