using Xunit;

namespace Tests
{
    public class LaunchTests
    {
        [Fact]
        public void HostStartsAtTitle()
        {
            string output = new HostRun().Run("frames 1");
            Assert.Contains("loaded 00Title", output);
        }
    }
}
