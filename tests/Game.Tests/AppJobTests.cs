using TabTale;
using TabTale.CityGirl;
using UnityEngine;
using Xunit;
using PlayerPrefs = TabTale.PlayerPrefs;

namespace Game.Tests
{
    /// <summary>
    /// App jobs (issue 16) run from the start into Home.
    /// </summary>
    [Collection("Engine")]
    public class AppJobTests
    {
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

        [Fact]
        public void U37_BackOpensTheQuitDialogCancelClosesItAndQuitEndsTheFrameLoop()
        {
            using (var run = new GameRun())
            {
                var back = new GameObject("back").AddComponent<SceneBackButtonHandler>();
                GameRun.RunUntil(() => true, 1);
                Assert.True(back.HandleBackButtonPress());
                var dialog = Object.FindObjectOfType<QuitDialogView>();
                Assert.NotNull(dialog);
                GameRun.RunUntil(() => false, 1);
                Assert.Equal("Leaving?", dialog.uiTitle.text);

                dialog.HandleBackButtonPress();
                GameRun.RunUntil(() => false, 1);
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
                Assert.False(EngineLoop.QuitRequested);

                back.HandleBackButtonPress();
                Object.FindObjectOfType<QuitDialogView>().OnQuitPressed();
                Assert.True(EngineLoop.QuitRequested);
                EngineLoop.Run();
                Assert.Null(Object.FindObjectOfType<QuitDialogView>());
            }
        }
    }
}
