namespace TheClicker
{
    // The JSON save that SettingsPage exports and imports; the member names are the JSON keys.
    public class Save
    {
        public string checksum;
        public Player player;
    }

    public class Player
    {
        public string name;
        public long coins;
        public long clicks;
        public long coinsCollected;
        public long timePlayed;
        public long[] upgrades;
    }
}
