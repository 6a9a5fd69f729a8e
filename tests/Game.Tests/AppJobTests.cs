using TabTale;
using TabTale.CityGirl;
using Xunit;
using PlayerPrefs = TabTale.PlayerPrefs;

namespace Game.Tests
{
    /// <summary>
    /// App jobs (issue 16) run from the start into Home.
    /// </summary>
    [Collection("Engine")]
    public class AppJobTests : System.IDisposable
    {
        /// <summary>The game's context stays the first context after its run; later plain-context tests need none left.</summary>
        public void Dispose()
        {
            strange.extensions.context.impl.Context.firstContext = null;
        }

        [Fact]
        public void U34_RatePanelIsAskedForOnceThePointsAddUpThenTheCountStartsOver()
        {
            using (var run = new GameRun())
            {
                var point = run.Get<RateUsSatisfactionPointSignal>();
                var modals = run.Get<IModalityManager>();
                for (int i = 0; i < 9; ++i) point.Dispatch("JobDone", false);
                Assert.Equal(9, PlayerPrefs.GetValue(RateUs.Points, 0));
                Assert.Null(modals.GetById("RateUs/RateUsPanel"));

                point.Dispatch("JobDone", false);
                Assert.NotNull(modals.GetById("RateUs/RateUsPanel"));
                Assert.Equal(0, PlayerPrefs.GetValue(RateUs.Points, 0));
                Assert.Equal("JobDone", PlayerPrefs.GetValue("RateUsTrigger", string.Empty));
            }
        }
    }
}
