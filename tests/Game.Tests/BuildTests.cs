using Xunit;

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
