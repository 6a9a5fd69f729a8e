/*
 * Checks three links between game data and outside services, each without a running game. Reward
 * and cost lists become DeltaDNA product JSON. The notification service holds back schedules until
 * the player has agreed. A purchase with no receipt fails validation. The notification test shares
 * the process-wide UTNotifications manager, so it cancels everything at its start and at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    public class SdkGlueTests
    {
        [Fact]
        public void RewardsAndCostsBecomeDeltaDnaProducts()
        {
            // One reward of each kind the assertions map: cash and diamonds become currencies, the
            // dress item takes its name from extraInfo, and the collectible reward carries its
            // ids.
            var rewards = new List<RewardItemData>
            {
                new RewardItemData { type = RewardType.Cash, value = 100 },
                new RewardItemData { type = RewardType.Diamonds, value = 5 },
                new RewardItemData { type = RewardType.DressItem, value = 1, extraInfo = "dress_7" },
                new RewardItemData { type = RewardType.CollectibleItems, value = 2, collectibleIds = new[] { "shell", "pearl" } },
            };

            // Rewards and costs go into one product, and the 3-diamond cost is expected as its own
            // currency entry beside the 5 rewarded, not netted against it.
            string json = new DeltaDNA.Product()
                .AddRewards(rewards)
                .AddCosts(new List<CostData> { new CostData(RewardType.Diamonds, 3) })
                .ToString();

            // Cash is expected with type GRIND and Diamonds with PREMIUM; Contains checks
            // substrings, so the test does not fix the order of entries in the JSON.
            Assert.Contains("{\"virtualCurrencyName\":\"Cash\",\"virtualCurrencyType\":\"GRIND\",\"virtualCurrencyAmount\":100}", json);
            Assert.Contains("{\"virtualCurrencyName\":\"Diamonds\",\"virtualCurrencyType\":\"PREMIUM\",\"virtualCurrencyAmount\":5}", json);
            Assert.Contains("{\"virtualCurrencyName\":\"Diamonds\",\"virtualCurrencyType\":\"PREMIUM\",\"virtualCurrencyAmount\":3}", json);
            Assert.Contains("{\"itemName\":\"dress_7\",\"itemType\":\"DressItem\",\"itemAmount\":1}", json);
            // A collectible reward of value 2 with two ids expands to one item per id, each
            // keeping amount 2 rather than splitting it.
            Assert.Contains("{\"itemName\":\"shell\",\"itemType\":\"CollectibleItems\",\"itemAmount\":2}", json);
            Assert.Contains("{\"itemName\":\"pearl\",\"itemType\":\"CollectibleItems\",\"itemAmount\":2}", json);
        }

        [Fact]
        public void NotificationsAreScheduledOnlyAfterThePlayerAgreed()
        {
            // The manager is a process-wide singleton, so earlier schedules are cancelled before
            // the check that nothing is scheduled.
            var manager = UTNotifications.Manager.Instance;
            CityGirlNotificationService.CancelNotifications();
            CityGirlNotificationService.IsShowModalThisSession = false;
            CityGirlNotificationService.IsEnabled = false;
            DateTime when = new DateTime(2030, 1, 1, 9, 0, 0);

            // While the modal has not been shown this session it may appear, but scheduling with
            // IsEnabled false must add nothing.
            Assert.True(CityGirlNotificationService.CanShowModal());
            CityGirlNotificationService.ScheduleNotification(when, "energy is full", "push.mp3", "energy");
            Assert.Empty(manager.Scheduled);

            CityGirlNotificationService.IsEnabled = true;
            CityGirlNotificationService.ScheduleNotification(when, "energy is full", "push.mp3", "energy");
            CityGirlNotificationService.ScheduleNotification(when.AddHours(1), "come back", "push.mp3", "get_back_to_game");

            // Once notifications are enabled and used, CanShowModal is expected to turn false, and
            // the two notifications keep their call order, text, profile and trigger time.
            Assert.False(CityGirlNotificationService.CanShowModal());
            Assert.Equal(new[] { "energy is full", "come back" }, manager.Scheduled.Select(n => n.Text));
            Assert.Equal("energy", manager.Scheduled[0].Profile);
            Assert.Equal(when, manager.Scheduled[0].TriggerDateTime);

            CityGirlNotificationService.CancelNotifications();
            Assert.Empty(manager.Scheduled);
        }

        [Fact]
        public void AReceiptlessPurchaseIsNotValid()
        {
            bool? valid = null;
            // valid stays null unless Done's callback runs, and Assert.False on a bool? fails for
            // null, so this also requires the callback to have run synchronously with false.
            new TabTale.IAP.ReceiptValidator().Validate(new InAppPurchasableItem { id = "diamonds_pack" }).Done(v => valid = v);
            Assert.False(valid);
        }
    }
}
