using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs of issue 13 (avatar, closet, shop), each from the game started into Home.</summary>
    [Collection("Engine")]
    public class AvatarJobTests
    {
        [Fact]
        public void U3_SelectingAnItemReplacesItsTargetAndUndressAllTakesAllOff()
        {
            using (var run = new GameRun())
            {
                var outfit = run.Get<OutfitStateModel>();
                Assert.True(outfit.IsWearingItem("BasicSneakers"));

                run.Get<InventoryItemSelectedSignal>().Dispatch("CanvasShoes", false);

                Assert.True(outfit.IsWearingItem("CanvasShoes"));
                Assert.False(outfit.IsWearingItem("BasicSneakers"));
                Assert.True(outfit.IsWearingItem("BasicJeans"));

                run.Get<UndressAllSignal>().Dispatch();

                Assert.True(outfit.IsNaked());
            }
        }

        [Fact]
        public void U5_BuyingAnItemLowersCashByItsCostAndOwnsIt()
        {
            using (var run = new GameRun())
            {
                var currency = run.Get<CurrencyStateModel>();
                var inventory = run.Get<InventoryStateModel>();
                int cash = currency.GetQuantity("Cash");
                Assert.False(inventory.HasOwnedItem("CanvasShoes"));

                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");

                Assert.Equal(cash - 100, currency.GetQuantity("Cash"));
                Assert.True(inventory.HasOwnedItem("CanvasShoes"));

                run.Get<OutfitItemBuySignal>().Dispatch("CanvasShoes");

                Assert.Equal(cash - 100, currency.GetQuantity("Cash"));
            }
        }
    }
}
