/*
 * Shows the player's running totals, read from the shared MainPage.Current instance, and lets the
 * player post those totals through the phone's share-status task. The figures are read once, when
 * the page is constructed, and are not refreshed while it stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace TheClicker
{
    public partial class StatisticsPage : PhoneApplicationPage
    {
        public StatisticsPage()
        {
            // InitializeComponent must run before StatsTextBlock is touched, because it creates
            // the named elements from the XAML.
            InitializeComponent();
            InitializeAppBar();
            // timePlayed is treated as a count of seconds, so 3725 is shown as 01:02:05.
            StatsTextBlock.Text = TheClicker.Resources.AppResources.TotalClicks + MainPage.Current.clicks + "\n" +
                    TheClicker.Resources.AppResources.TotalTime + TimeSpan.FromSeconds(MainPage.Current.timePlayed).ToString() + "\n" +
                    TheClicker.Resources.AppResources.CoinsCollected + MainPage.Current.coinsCollected;
        }

        private void InitializeAppBar()
        {
            // The bar is built in code, replacing any application bar the page already had.
            ApplicationBar = new ApplicationBar();

            var shareMenuItem = new ApplicationBarIconButton(new Uri("/Assets/AppBar/share.png", UriKind.Relative))
            {
                Text = TheClicker.Resources.AppResources.Share
            };
            shareMenuItem.Click += ShareMenuItem_Click;
            ApplicationBar.Buttons.Add(shareMenuItem);
        }

        private void ShareMenuItem_Click(object sender, EventArgs e)
        {
            var status = new ShareStatusTask();
            // Carries the same three figures as the on-screen text, joined by spaces instead of
            // line breaks so the status fits on one line.
            status.Status = TheClicker.Resources.AppResources.ShareStatsTitle + " "
                + TheClicker.Resources.AppResources.TotalClicks + MainPage.Current.clicks + " "
                + TheClicker.Resources.AppResources.TotalTime + TimeSpan.FromSeconds(MainPage.Current.timePlayed).ToString() + " "
                + TheClicker.Resources.AppResources.CoinsCollected + MainPage.Current.coinsCollected + ". "
                + TheClicker.Resources.AppResources.ShareStatsMessage + "https://games.example/theclicker";
            status.Show();
        }
    }
}
