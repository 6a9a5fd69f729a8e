/*
 * Starts the game inside a GameRun and checks where it ends up: initialization finished, Home
 * current in both the game's scene manager and Unity's, one player logged in, and the level and
 * currency models loaded.
 */
using System.Linq;
using TabTale;
using TabTale.CityGirl;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's start, from the boot scene into Home, against the game server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class StartTests
    {
        [Fact]
        public void TheStartLogsInLoadsTheShippedModelsAndReachesHome()
        {
            // Disposing the run at the end of the using block lets the next test in the "Engine"
            // collection start from a fresh run.
            using (var run = new GameRun())
            {
                Assert.True(GameApplication.GameInitializer.Done);
                Assert.Equal("Home", GameApplication.Instance.SceneManager.CurrentScene);
                Assert.Equal("Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // Single also asserts that the start created exactly one player on the server,
                // whose id must match what PlayerId.Get returns for "0".
                Assert.Equal(run.Server.Store.Players.Single().Id.ToString(), PlayerId.Get("0"));
                Assert.Equal(5, run.Get<LevelConfigModel>().GetMaxLevel());
                Assert.Equal(500, run.Get<CurrencyStateModel>().GetState().cash);
            }
        }
    }
}
