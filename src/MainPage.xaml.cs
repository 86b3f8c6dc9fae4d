using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using TheClicker.Resources;

namespace TheClicker
{
    public partial class MainPage : PhoneApplicationPage
    {
        // The other pages read and change the game's state through the main page, which the app
        // creates first and keeps for as long as it runs.
        public static MainPage Current;

        public long score;
        public long clicks;
        public long coinsCollected;
        // Seconds.
        public long timePlayed;
        public string name = "Player";
        // The levels of the click, auto and treasure upgrades.
        public long[] upgrades = { 1, 0, 0 };

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            Current = this;
            LoadData();
        }

        // The upgrades, reset and import change the score on other pages, so the label is brought
        // up to date each time the page is shown.
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            ScoreLabel.Text = AppResources.Score + score;
        }

        private void ClickButton_Click(object sender, RoutedEventArgs e)
        {
            score += upgrades[0];
            clicks++;
            SaveData();
            ScoreLabel.Text = AppResources.Score + score;
        }

        private void UpgradesButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/UpgradesPage.xaml", UriKind.Relative));
        }

        private void StatisticsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/StatisticsPage.xaml", UriKind.Relative));
        }

        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/SettingsPage.xaml", UriKind.Relative));
        }

        // 10 at level 0, and half as much again for each level after.
        public long CalculateUpgradeCost(long level)
        {
            return (long)(10 * Math.Pow(1.5, level));
        }

        public void SaveData()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            settings["name"] = name;
            settings["ScoreKey"] = score;
            settings["clicks"] = clicks;
            settings["coins"] = coinsCollected;
            settings["time"] = timePlayed;
            settings["UpgradesKey"] = string.Join(",", upgrades);
            settings.Save();
        }

        // A missing key keeps its new-game value. The .save import stores only two upgrade levels,
        // so fewer are read here as well.
        public void LoadData()
        {
            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
            name = settings.Contains("name") ? (string)settings["name"] : "Player";
            score = LoadNumber(settings, "ScoreKey");
            clicks = LoadNumber(settings, "clicks");
            coinsCollected = LoadNumber(settings, "coins");
            timePlayed = LoadNumber(settings, "time");
            upgrades = new long[] { 1, 0, 0 };
            if (settings.Contains("UpgradesKey"))
            {
                string[] levels = ((string)settings["UpgradesKey"]).Split(',');
                for (int i = 0; i < levels.Length && i < upgrades.Length; i++)
                {
                    upgrades[i] = long.Parse(levels[i]);
                }
            }
        }

        private static long LoadNumber(IsolatedStorageSettings settings, string key)
        {
            return settings.Contains(key) ? Convert.ToInt64(settings[key]) : 0;
        }
    }
}
