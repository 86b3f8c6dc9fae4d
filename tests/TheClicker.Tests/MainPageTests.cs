using TheClicker.Resources;
using Xunit;

namespace TheClicker.Tests
{
    public class MainPageTests : PhoneTest
    {
        [Fact]
        public void WhatIsSavedComesBackOnTheNextStart()
        {
            Game.score = 42;
            Game.clicks = 7;
            Game.coinsCollected = 3;
            Game.timePlayed = 90;
            Game.name = "Ann";
            Game.upgrades = new long[] { 2, 1, 4 };
            Game.SaveData();

            Start();

            Assert.Equal(42, Game.score);
            Assert.Equal(7, Game.clicks);
            Assert.Equal(3, Game.coinsCollected);
            Assert.Equal(90, Game.timePlayed);
            Assert.Equal("Ann", Game.name);
            Assert.Equal(new long[] { 2, 1, 4 }, Game.upgrades);
            Assert.Equal(AppResources.Score + 42, Text("ScoreLabel"));
        }

        [Fact]
        public void TapsScoreAndAnotherPageOpensAndReturns()
        {
            Tap("ClickButton");
            Tap("ClickButton");
            Tap("ClickButton");

            Assert.Equal(3, Game.score);
            Assert.Equal(3, Game.clicks);
            Assert.Equal(AppResources.Score + 3, Text("ScoreLabel"));

            Tap("UpgradesButton");
            Assert.IsType<UpgradesPage>(Page);
            Back();
            Assert.Same(Game, Page);
        }
    }
}
