using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void StartUpShowsTheLoadPanelThenTheMainMenuWithTheGameSound()
        {
            Host.Program.Start(0);
            Assert.StartsWith("panels: MenuBackground, LoadPanel\n", Screen);
            Run("wait 3");
            Assert.StartsWith("panels: MenuBackground, StartMenu\nsounds: GameSound\n", Screen);
        }
    }
}
