using System.Linq;
using Xunit;

namespace Tests
{
    public class JobsBoardTests : JobsBase
    {
        public JobsBoardTests(GameFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void Job01_StartScreenThenPlayLoadsTheNextLevel()
        {
            string screen = Start();
            Assert.Contains("== StartScreen ==", screen);
            Assert.DoesNotContain("== GameScreen ==", screen);

            screen = Do("tap Play");
            Assert.DoesNotContain("== StartScreen ==", screen);
            Assert.Contains("== GameScreen ==", screen);
            Assert.Contains("  2  I   C   E   C   R   E   A   M ", screen);
            Assert.Equal("I _ E   _ _ _ _ _", Line(screen, "Clue"));
            Assert.Equal("0", Line(screen, "CluesFound"));
            Assert.Equal("/5", Line(screen, "CluesToFind"));
            Assert.Equal("50", Line(Do(IceCream), "CoinCount"));
        }
    }
}
