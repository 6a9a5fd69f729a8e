using Xunit;

// The engine stand-in is one single-threaded world: tests that drive it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class BuildTests
    {
        [Fact]
        public void MainAssemblyLoads()
        {
            Assert.Equal("Assembly-CSharp", typeof(TabTale.CityGirl.Currency).Assembly.GetName().Name);
        }
    }
}
