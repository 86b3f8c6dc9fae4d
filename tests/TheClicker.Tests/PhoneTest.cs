using System;
using System.IO;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using WindowsPhone;
using Xunit;

// The game's state and the phone stand-in are static, as on the phone: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TheClicker.Tests
{
    // Starts TheClicker as the phone stand-in does, on an empty store of the test's own; taps answer
    // the prompts and pickers with the lines given, and what the phone showed is kept in Shown.
    public abstract class PhoneTest : IDisposable
    {
        protected readonly string Store = Directory.CreateTempSubdirectory("TheClicker").FullName;
        protected readonly StringWriter Shown = new StringWriter();

        protected PhoneTest()
        {
            Environment.SetEnvironmentVariable("ISOLATED_STORAGE", Store);
            Phone.Out = Shown;
            Start();
        }

        protected static MainPage Game => MainPage.Current;
        protected static PhoneApplicationPage Page => (PhoneApplicationPage)App.RootFrame.Content;

        protected static void Start()
        {
            Phone.Run(() => new App());
        }

        protected static void Tap(string name, params string[] answers)
        {
            Phone.In = new StringReader(string.Join("\n", answers));
            Phone.Run(((Button)Page.FindName(name)).Tap);
        }

        protected static void Back()
        {
            Phone.Run(App.RootFrame.GoBack);
        }

        protected static string Text(string name)
        {
            return ((TextBlock)Page.FindName(name)).Text;
        }

        // Score 50, clicks 9, coins collected 4, time 8, name Ann, upgrades 3, 2, 1; not saved.
        protected static void SetProgress()
        {
            Game.score = 50;
            Game.clicks = 9;
            Game.coinsCollected = 4;
            Game.timePlayed = 8;
            Game.name = "Ann";
            Game.upgrades = new long[] { 3, 2, 1 };
        }

        protected static void AssertProgress(long score, long clicks, long coinsCollected, long timePlayed, string name, params long[] upgrades)
        {
            Assert.Equal(score, Game.score);
            Assert.Equal(clicks, Game.clicks);
            Assert.Equal(coinsCollected, Game.coinsCollected);
            Assert.Equal(timePlayed, Game.timePlayed);
            Assert.Equal(name, Game.name);
            Assert.Equal(upgrades, Game.upgrades);
        }

        public void Dispose()
        {
            Directory.Delete(Store, true);
        }
    }
}
