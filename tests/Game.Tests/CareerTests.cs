/*
 * Tests for career UI pieces: the lost-followers panel and its timeout, a progress-bar star's
 * threshold, and an animated timer's text. Each test builds the components by hand and either
 * calls them directly or advances the engine loop by whole seconds.
 */
using TabTale.CityGirl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the "Engine" collection run one at a time, not in parallel, since the engine loop
    /// is static.
    /// </summary>
    [Collection("Engine")]
    public class CareerTests
    {
        public CareerTests()
        {
            EngineLoop.Reset();
        }

        static FollowersLostPanelView LostFollowersPanel()
        {
            // The panel starts inactive so that Show's activation, and its open event, can be
            // seen.
            var panel = new GameObject("lostFollowers").AddComponent<FollowersLostPanelView>();
            panel.amountTxt = new GameObject("amount").AddComponent<Text>();
            panel.reasonTxt = new GameObject("reason").AddComponent<Text>();
            panel.gameObject.SetActive(false);
            return panel;
        }

        [Fact]
        public void LostFollowersPanelShowsTheLossAndClosesItselfAfterTheTimeout()
        {
            var panel = LostFollowersPanel();
            int opened = 0, closed = 0;
            panel.PanelOpenEvent += () => opened++;
            panel.PanelCloseEvent += () => closed++;

            panel.Show(1200, "Mission failed", 5);
            // Showing again while the panel is open replaces the texts but raises no second open
            // event.
            panel.Show(30, "Style meter failed", 5);
            Assert.Equal(1, opened);
            Assert.Equal("-" + NumberUtils.FormatNumber(30), panel.amountTxt.text);
            Assert.Equal("Style meter failed", panel.reasonTxt.text);

            for (int i = 0; i < 4; i++)
                EngineLoop.Frame(1f);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(0, closed);

            // Three more seconds take the total to 7, past the timeout, so the panel closes itself
            // once.
            for (int i = 0; i < 3; i++)
                EngineLoop.Frame(1f);
            Assert.False(panel.gameObject.activeSelf);
            Assert.Equal(1, closed);

            // Closing an already closed panel raises no further close event.
            panel.Close();
            Assert.Equal(1, closed);
        }

        [Fact]
        public void ProgressBarStarLightsOnlyOnceTheBarReachesIt()
        {
            var star = new GameObject("star").AddComponent<ProgressBarStar>();
            star.onGo = new GameObject("on");
            star.offGo = new GameObject("off");
            star.SetPosition(0.3f, 200f);

            star.OnProgressBarValueUpdated(0.29f);
            Assert.False(star.onGo.activeSelf);
            Assert.True(star.offGo.activeSelf);

            // The threshold is inclusive: 0.29 leaves the star off, while exactly 0.3 lights it.
            star.OnProgressBarValueUpdated(0.3f);
            Assert.True(star.onGo.activeSelf);
            Assert.False(star.offGo.activeSelf);
        }

        [Fact]
        public void AnimatedTimerFindsItsTextAndShowsItsStartInTheCountdownsFormat()
        {
            var go = new GameObject("timer", typeof(Text), typeof(CountDownView));
            // The object stays inactive until countDownView is set, so the timer's start-up code
            // finds it set. It then shows 0 as hours:minutes:seconds; 65 reads 00:01:05.
            go.SetActive(false);
            var timer = go.AddComponent<UIAnimatedTimer>();
            timer.countDownView = go.GetComponent<CountDownView>();
            go.SetActive(true);

            Assert.Equal("00:00:00", go.GetComponent<Text>().text);
            timer.Value = 65;
            Assert.Equal("00:01:05", go.GetComponent<Text>().text);
        }
    }
}
