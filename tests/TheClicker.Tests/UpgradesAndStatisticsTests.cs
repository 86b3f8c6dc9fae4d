/*
 * Tests that drive the phone app through the PhoneTest harness by setting Game fields, tapping
 * named controls and reading labels back. They check that buying upgrades takes the score, raises
 * levels, updates labels and survives a restart; that a purchase the score cannot cover is refused
 * and saves nothing; and that statistics are formatted and shared.
 */
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using TheClicker.Resources;
using WindowsPhone;
using Xunit;

namespace TheClicker.Tests
{
    public class UpgradesAndStatisticsTests : PhoneTest
    {
        [Fact]
        public void PurchaseTakesTheCostRaisesTheLevelAndSaves()
        {
            // Twenty-five covers both purchases below exactly: the score ends at 0 and upgrades go
            // from the starting {1, 0, 0} to {2, 1, 0}.
            Game.score = 25;
            Tap("UpgradesButton");

            Tap("ClickUpgradeButton");
            Tap("AutoUpgradeButton");

            Assert.Equal(0, Game.score);
            Assert.Equal(new long[] { 2, 1, 0 }, Game.upgrades);
            Assert.Equal(AppResources.Score + 0, Text("ScoreLabelUpgrades"));
            Assert.Equal(AppResources.Level + 2, Text("ClickUpgradeLabel"));
            Assert.Equal(AppResources.Level + 1, Text("AutoUpgradeLabel"));
            Assert.EndsWith(AppResources.Cost + Game.CalculateUpgradeCost(2), (string)((Button)Page.FindName("ClickUpgradeButton")).Content);

            Back();
            Assert.Equal(AppResources.Score + 0, Text("ScoreLabel"));
            Tap("ClickButton");
            // With the click level at 2, one tap adds 2 to a score of 0.
            Assert.Equal(2, Game.score);

            // Start reloads saved state, so the raised levels must have been persisted.
            Start();
            Assert.Equal(new long[] { 2, 1, 0 }, Game.upgrades);
        }

        [Fact]
        public void PurchaseWithTooLittleScoreChangesNothing()
        {
            // Nine is below the treasure cost, so the purchase is refused.
            Game.score = 9;
            Tap("UpgradesButton");

            Tap("TreasureUpgradeButton");

            Assert.Equal(9, Game.score);
            Assert.Equal(new long[] { 1, 0, 0 }, Game.upgrades);
            Assert.Equal(AppResources.Level + 0, Text("TreasureUpgradeLabel"));
            // No ScoreKey setting means the refused purchase wrote nothing.
            Assert.False(IsolatedStorageSettings.ApplicationSettings.Contains("ScoreKey"));
        }

        [Fact]
        public void StatisticsShowAndShareTheCurrentFigures()
        {
            Tap("ClickButton");
            Tap("ClickButton");
            Game.coinsCollected = 7;
            // 3661 seconds is 1 hour, 1 minute and 1 second, shown as 01:01:01.
            Game.timePlayed = 3661;

            Tap("StatisticsButton");
            // The first application bar button shares the statistics, and Shown records the shared
            // text.
            Phone.Run(Page.ApplicationBar.Buttons[0].Tap);

            Assert.Equal(AppResources.TotalClicks + 2 + "\n" + AppResources.TotalTime + "01:01:01\n" + AppResources.CoinsCollected + 7,
                Text("StatsTextBlock"));
            Assert.Contains("[share] " + AppResources.ShareStatsTitle + " " + AppResources.TotalClicks + 2 + " "
                + AppResources.TotalTime + "01:01:01 " + AppResources.CoinsCollected + 7 + ". " + AppResources.ShareStatsMessage,
                Shown.ToString());
        }
    }
}
