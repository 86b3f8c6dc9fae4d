/*
 * Checks that saved progress survives a restart, that taps raise score and clicks, and that Back
 * returns to the same main page.
 */
using TheClicker.Resources;
using Xunit;

namespace TheClicker.Tests
{
    public class MainPageTests : PhoneTest
    {
        [Fact]
        public void WhatIsSavedComesBackOnTheNextStart()
        {
            SetProgress();
            Game.SaveData();

            // A new App creates a new MainPage, whose constructor reloads the saved store.
            Start();

            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);
            Assert.Equal(AppResources.Score + 50, Text("ScoreLabel"));
        }

        [Fact]
        public void TapsScoreAndAnotherPageOpensAndReturns()
        {
            Tap("ClickButton");
            Tap("ClickButton");
            Tap("ClickButton");

            // The click level starts at 1, so three taps give 3.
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
