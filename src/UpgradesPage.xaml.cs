/*
 * Lets the player spend score on three upgrade tracks held in MainPage.Current.upgrades, where
 * indexes 0, 1 and 2 are shown as the click, auto and treasure upgrades. Each price comes from
 * MainPage.Current.CalculateUpgradeCost applied to the track's current level. The click handler
 * picks the track from the sending button's Tag, deducts the cost, raises the level, saves, and
 * redraws every label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace TheClicker
{
    public partial class UpgradesPage : PhoneApplicationPage
    {
        public UpgradesPage()
        {
            InitializeComponent();

            // This block matches the refresh inside UpgradeButton_Click, so a change to one should
            // be made in the other.
            ScoreLabelUpgrades.Text = TheClicker.Resources.AppResources.Score + MainPage.Current.score;
            // The cost is computed from the current level, so the button shows the price of the
            // next level.
            ClickUpgradeButton.Content = TheClicker.Resources.AppResources.BuyClick + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[0]);
            AutoUpgradeButton.Content = TheClicker.Resources.AppResources.BuyAuto + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[1]);
            TreasureUpgradeButton.Content = TheClicker.Resources.AppResources.BuyTreasure + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[2]);

            ClickUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[0];
            AutoUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[1];
            TreasureUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[2];
        }

        private void UpgradeButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            // Tag must hold a number that is a valid index into upgrades; the labels on this page
            // only read indexes 0, 1 and 2.
            int upgradeIndex = Convert.ToInt32(button.Tag);

            // The price is taken before the level is raised, so the player pays for the level
            // being bought.
            long cost = MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[upgradeIndex]);

            // A score equal to the cost is enough: with a score of 50 and a cost of 50, the score
            // drops to 0. If the score is short, nothing changes and no message is shown.
            if (MainPage.Current.score >= cost)
            {
                MainPage.Current.score -= cost;
                MainPage.Current.upgrades[upgradeIndex]++;

                // Saves only after both the score and the level have changed, so the stored data
                // never holds one change without the other.
                MainPage.Current.SaveData();

                // All labels are redrawn, because the score fell and the bought track now has a
                // new level and a new cost.
                ScoreLabelUpgrades.Text = TheClicker.Resources.AppResources.Score + MainPage.Current.score;
                ClickUpgradeButton.Content = TheClicker.Resources.AppResources.BuyClick + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[0]);
                AutoUpgradeButton.Content = TheClicker.Resources.AppResources.BuyAuto + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[1]);
                TreasureUpgradeButton.Content = TheClicker.Resources.AppResources.BuyTreasure + "\n" + TheClicker.Resources.AppResources.Cost + MainPage.Current.CalculateUpgradeCost(MainPage.Current.upgrades[2]);

                ClickUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[0];
                AutoUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[1];
                TreasureUpgradeLabel.Text = TheClicker.Resources.AppResources.Level + MainPage.Current.upgrades[2];
            }
        }
    }
}
