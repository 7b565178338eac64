using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using ZalviZo;
namespace Tests
{
    [Collection("Game")]
    public class RulesScratch
    {
        readonly GameFixture f; readonly ITestOutputHelper o;
        public RulesScratch(GameFixture f, ITestOutputHelper o) { this.f = f; this.o = o; }
        [Fact]
        public void Explore()
        {
            Session s = f.Start();
            o.WriteLine("play: " + s.Do("tap Play"));
            var lc = Singleton<BoardProgressManager>.Instance.GetCurrentLevel();
            o.WriteLine(lc.ImageReference + " " + string.Join(",", lc.BoardWords));
            o.WriteLine("swipe: " + s.Do("swipe 0 2 7 2"));
            o.WriteLine(string.Join(",", Singleton<BoardLoader>.Instance.GetBoardManager.GetCompletedWords()));
            o.WriteLine("coins " + Singleton<CoinManager>.Instance.CoinBalance);
            o.WriteLine("tut " + Singleton<TutorialManager>.Instance.ActiveTutorial);
            try { o.WriteLine(s.Screen()); } catch (Exception e) { o.WriteLine(e.ToString()); }
            o.WriteLine(string.Join("\n", f.ServerLines));
        }
    }
}
