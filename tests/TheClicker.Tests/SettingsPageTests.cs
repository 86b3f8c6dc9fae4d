/*
 * Drives the settings page from progress set in memory (score 50, name Ann, levels 3, 2, 1):
 * reset, renaming, file and text export and import, and refusal of altered or malformed input. A
 * tap's answers feed its prompts and pickers in order, and Start rebuilds the app from the store
 * to show what was saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using TheClicker.Resources;
using Xunit;

namespace TheClicker.Tests
{
    public class SettingsPageTests : PhoneTest
    {
        public SettingsPageTests()
        {
            SetProgress();
            Tap("SettingsButton");
        }

        private static void Type(string name, string text)
        {
            ((TextBox)Page.FindName(name)).Text = text;
        }

        [Fact]
        public void ResetWithOkStartsANewGameAndCancelKeepsTheProgress()
        {
            // The box reads this answer; cancel must leave every value as it was.
            Tap("ResetButton", "cancel");
            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);

            Tap("ResetButton", "ok");
            AssertProgress(0, 0, 0, 0, "Player", 1, 0, 0);
            // After OK, a restart still shows new-game values, so the reset was saved.
            Start();
            AssertProgress(0, 0, 0, 0, "Player", 1, 0, 0);
        }

        [Fact]
        public void ChangeNameSavesTheTypedName()
        {
            Assert.Equal("Ann", ((TextBox)Page.FindName("PlayerName")).Text);
            Type("PlayerName", "Bob");
            Tap("ChangeNameButton");

            Assert.Contains(AppResources.NameChanged, Shown.ToString());
            Start();
            Assert.Equal("Bob", Game.name);
        }

        [Fact]
        public void JsonFileExportsAndImportsBack()
        {
            string path = Path.Combine(Store, "game.json");
            Tap("ExportButton", path);
            Tap("ResetButton", "ok");

            Tap("ImportButton", path);

            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);
            Assert.Contains(AppResources.ImportSuccess, Shown.ToString());
            Back();
            // Back returns to the main page, whose OnNavigatedTo refreshes the label to the
            // imported score.
            Assert.Equal(AppResources.Score + 50, Text("ScoreLabel"));
        }

        [Fact]
        public void SaveFileBringsBackTheScoreAndTwoLevels()
        {
            string path = Path.Combine(Store, "game.save");
            Tap("ExportButton", path);
            Assert.StartsWith("% MSF2", File.ReadAllText(path));
            Tap("ResetButton", "ok");

            Tap("ImportButton", path);

            // The .save format carries only score and two levels, so the rest stays at reset
            // values.
            AssertProgress(50, 0, 0, 0, "Player", 3, 2, 0);
        }

        [Fact]
        public void OcsFileImportsAndOneWithoutNumbersChangesNothing()
        {
            string path = Path.Combine(Store, "game.ocs");
            // Fields in order: name, score, clicks, coins collected, time played, then the three
            // levels.
            WriteOcs(path, "Cat,120,30,5,600,4,1,2");

            Tap("ImportButton", path);

            AssertProgress(120, 30, 5, 600, "Cat", 4, 1, 2);
            Start();
            AssertProgress(120, 30, 5, 600, "Cat", 4, 1, 2);

            WriteOcs(path, "Cat,many,30,5,600,4,1,2");
            // Start put the main page back on top.
            Tap("SettingsButton");
            Tap("ImportButton", path);
            Start();
            // A score that isn't a number leaves the earlier import in place, even after a
            // restart.
            AssertProgress(120, 30, 5, 600, "Cat", 4, 1, 2);
        }

        private static void WriteOcs(string path, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            // Header, then the 16-byte MD5 of the data, then the data.
            File.WriteAllBytes(path, Encoding.UTF8.GetBytes("% OCS1").Concat(MD5.HashData(data)).Concat(data).ToArray());
        }

        [Fact]
        public void TamperedFilesAreRefused()
        {
            string json = Path.Combine(Store, "game.json");
            Tap("ExportButton", json);
            // Player.coins holds the score, so raising it to 5000 without a new checksum must be
            // refused.
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"coins\":50", "\"coins\":5000"));
            string ocs = Path.Combine(Store, "game.ocs");
            // Sixteen '0' characters stand where the hash goes, so it cannot match the data.
            File.WriteAllBytes(ocs, Encoding.UTF8.GetBytes("% OCS1" + new string('0', 16) + "Cat,120,30,5,600,4,1,2"));

            Tap("ImportButton", json);
            Tap("ImportButton", ocs);

            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);
            // Splitting on SaveCorrupt gives one more piece than it occurs, so this checks two
            // refusals.
            Assert.Equal(2, Shown.ToString().Split(AppResources.SaveCorrupt).Length - 1);
        }

        [Fact]
        public void SaveTextCopiesAndImportsBack()
        {
            Tap("ExportBSav");
            // The copied text is the one clipboard line minus its 12-character prefix.
            string copied = Shown.ToString().Split('\n').Single(line => line.StartsWith("[clipboard] ")).Substring(12).Trim();
            Tap("ResetButton", "ok");

            Type("BSav", copied);
            Tap("ImportBSav");

            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);
            Assert.Contains(AppResources.ImportSuccess, Shown.ToString());
        }

        [Fact]
        public void EmptyInvalidOrWrongSaveTextChangesNothing()
        {
            Type("BSav", " ");
            Tap("ImportBSav");
            Assert.DoesNotContain("[message]", Shown.ToString());

            Type("BSav", "not a save!");
            Tap("ImportBSav");
            Assert.Contains(AppResources.InvalidInput, Shown.ToString());

            // Valid Base64 of a well-formed save whose checksum does not match must be refused as
            // corrupt.
            Type("BSav", Convert.ToBase64String(Encoding.UTF8.GetBytes(
                "{\"checksum\":\"AAAAAAAAAAAAAAAAAAAAAA==\",\"player\":{\"name\":\"Eve\",\"coins\":1,\"clicks\":1,\"coinsCollected\":1,\"timePlayed\":1,\"upgrades\":[9,9,9]}}")));
            Tap("ImportBSav");
            Assert.Contains(AppResources.SaveCorrupt, Shown.ToString());

            AssertProgress(50, 9, 4, 8, "Ann", 3, 2, 1);
        }
    }
}
