/*
 * Lets the player reset, rename, export and import game progress held in the shared
 * MainPage.Current instance. File export and import use the phone's save and open pickers. Each
 * button click starts a picker and then attaches a handler to the current view's Activated event;
 * that handler receives the chosen file when the app is reactivated and detaches itself. Exports
 * are JSON (an MD5 checksum over a delimited player string plus the player object) or binary .save
 * (header, SHA-1 hash, comma-separated data), and imports also accept binary .ocs files hashed
 * with MD5. JSON imports set MainPage fields and call SaveData, binary imports write
 * IsolatedStorageSettings keys and call LoadData, and the same JSON payload can travel through the
 * clipboard as Base64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;
using Windows.Storage;
using Windows.Storage.Pickers;
using Newtonsoft.Json;
using TheClicker.Resources;

namespace TheClicker
{
    public partial class SettingsPage : PhoneApplicationPage
    {
        /// <summary>
        /// View captured at construction; its Activated event carries picker results back, so the
        /// export and import handlers attach to and detach from this one object.
        /// </summary>
        private CoreApplicationView view;

        // Constructor
        public SettingsPage()
        {
            InitializeComponent();
            view = CoreApplication.GetCurrentView();
            // Prefills the box so ChangeNameButton_Click writes back the edited text.
            PlayerName.Text = MainPage.Current.name;
        }

        /// <summary>
        /// Resets every progress field of MainPage.Current to starting values only after the user
        /// confirms with OK, then persists them; Cancel leaves everything untouched.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MessageBoxResult result = MessageBox.Show(AppResources.ResetConfirmation, "TheClicker",
                    MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    MainPage.Current.score = 0;
                    // The first upgrade starts at 1 rather than 0; the .save import below raises a
                    // stored 0 to 1 in the same slot.
                    MainPage.Current.upgrades = new[] { 1L, 0L, 0L };
                    MainPage.Current.name = "Player";
                    MainPage.Current.clicks = 0;
                    MainPage.Current.coinsCollected = 0;
                    MainPage.Current.timePlayed = 0;

                    // The fields above are only in memory until SaveData persists them.
                    MainPage.Current.SaveData();
                }
            }
            catch (Exception err)
            {
                // Shows the raw exception text instead of letting it escape the click handler.
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Opens the save picker offering .json and .save; control returns through the view's
        /// Activated event, where viewActivated writes the file in the format named by the chosen
        /// extension.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FileSavePicker fileSavePicker = new FileSavePicker();
                fileSavePicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
                // The extension of the picked file decides which branch of viewActivated runs, so
                // a type added here needs a matching branch there.
                fileSavePicker.FileTypeChoices.Add(AppResources.FileTypeChoice + " (.json)", new List<string> { ".json" });
                fileSavePicker.FileTypeChoices.Add("ZALRATO Save Format (.save)", new List<string> { ".save" });
                fileSavePicker.SuggestedFileName = "TheClicker.json";
                fileSavePicker.PickSaveFileAndContinue();
                // Attached after the picker call; viewActivated removes itself once save-picker
                // continuation args arrive, so each click adds one subscription.
                view.Activated += viewActivated;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Dispatches on the picked file's extension to one of three importers. A .json file is
        /// deserialized and its checksum recomputed before MainPage fields are overwritten; .ocs
        /// and .save files are binary, checked with MD5 and SHA-1 respectively, then written into
        /// IsolatedStorageSettings and reloaded through LoadData. A failed check shows SaveCorrupt
        /// and changes nothing; unexpected exceptions are shown as their message.
        /// </summary>
        async private void viewActivatedImport(CoreApplicationView sender, IActivatedEventArgs activatedArgs)
        {
            try
            {
                // Activations that do not carry open-picker results fall through without
                // detaching, so the handler keeps waiting for the picker's return.
                var args = activatedArgs as FileOpenPickerContinuationEventArgs;
                if (args != null)
                {
                    // Detached before the file is examined, so a cancelled pick also ends the
                    // subscription.
                    view.Activated -= viewActivatedImport;
                    // FirstOrDefault yields null when the user cancelled, and everything below is
                    // skipped.
                    StorageFile file = args.Files.FirstOrDefault();
                    if (file != null)
                    {
                        // The string comparison is case-sensitive, so an extension in other casing
                        // matches no branch and nothing is shown.
                        if (file.FileType == ".json")
                        {
                            using (Stream stream = await file.OpenStreamForReadAsync())
                            using (StreamReader streamReader = new StreamReader(stream))
                            {
                                // Stays null when deserialization throws, which makes the code
                                // below skip the checksum step after the corrupt-save message.
                                Save save = null;
                                try
                                {
                                    save = JsonConvert.DeserializeObject<Save>(streamReader.ReadToEnd());
                                }
                                catch (Exception)
                                {
                                    MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                }

                                if (save != null)
                                {
                                    byte[] checksumBytes = CalculateChecksum(
                                        Encoding.UTF8.GetBytes(save.player.name + "є" + save.player.coins + "б" +
                                                               save.player.clicks + "а" + save.player.coinsCollected + "\n" +
                                                               save.player.timePlayed + "\u0011" +
                                                               (string.Join("У", save.player.upgrades.Select(u => u.ToString())))));

                                    // The stored checksum is compared as Base64 text, the encoding
                                    // the exporters produce.
                                    if (save.checksum == Convert.ToBase64String(checksumBytes, 0, checksumBytes.Length))
                                    {
                                        MainPage.Current.score = save.player.coins;
                                        MainPage.Current.upgrades = save.player.upgrades;
                                        MainPage.Current.name = save.player.name;
                                        MainPage.Current.clicks = save.player.clicks;
                                        MainPage.Current.coinsCollected = save.player.coinsCollected;
                                        MainPage.Current.timePlayed = save.player.timePlayed;

                                        // Persists the imported values the same way the reset and
                                        // rename paths do.
                                        MainPage.Current.SaveData();
                                        MessageBox.Show(AppResources.ImportSuccess, "TheClicker", MessageBoxButton.OK);
                                    }
                                    else
                                    {
                                        MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                    }
                                }
                            }
                        }
                        else if (file.FileType == ".ocs")
                        {
                            using (Stream stream = await file.OpenStreamForReadAsync())
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                // An .ocs file is a 6-byte header, a 16-byte MD5 hash, then the
                                // comma-separated data.
                                byte[] header = reader.ReadBytes(6);
                                byte[] checksum = reader.ReadBytes(16);
                                // Asks for the stream length minus the hash size, which is more
                                // than remains; ReadBytes returns only what is left, so this is
                                // just the data after the header and hash.
                                byte[] dataWithoutChecksum = reader.ReadBytes((int)(stream.Length - checksum.Length));

                                // A file whose first six bytes are not the text % OCS1 is ignored
                                // without any message.
                                if (Encoding.UTF8.GetString(header, 0, header.Length) == "% OCS1")
                                {
                                    // The hash covers only the data bytes, not the header.
                                    if (VerifyChecksum(dataWithoutChecksum, checksum))
                                    {
                                        string[] data = Encoding.UTF8.GetString(dataWithoutChecksum, 0, dataWithoutChecksum.Length).Split(',');

                                        // Expects eight fields: name, score, clicks, coins, time
                                        // and three upgrade values; any other count is reported as
                                        // corrupt.
                                        if (data.Length == 8)
                                        {
                                            // Instead of setting MainPage fields, binary imports
                                            // write these keys and then call LoadData.
                                            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                                            settings["name"] = data[0];
                                            // A non-numeric field makes long.Parse throw, and the
                                            // outer catch shows its message before settings.Save
                                            // is reached.
                                            settings["ScoreKey"] = long.Parse(data[1]);
                                            settings["clicks"] = long.Parse(data[2]);
                                            settings["coins"] = long.Parse(data[3]);
                                            settings["time"] = long.Parse(data[4]);
                                            // Upgrades are stored as one comma-joined string;
                                            // parsing each part rejects non-numbers and normalizes
                                            // the text, e.g. 3, 02 and 0 become 3,2,0.
                                            settings["UpgradesKey"] = long.Parse(data[5]) + "," + long.Parse(data[6]) + "," + long.Parse(data[7]);
                                            settings.Save();
                                            // Refreshes MainPage's in-memory state from the
                                            // settings just saved.
                                            MainPage.Current.LoadData();

                                            MessageBox.Show(AppResources.ImportSuccess, "TheClicker", MessageBoxButton.OK);
                                        }
                                        else
                                        {

                                            MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                    }

                                }
                            }
                        }
                        else if (file.FileType == ".save")
                        {
                            using (Stream stream = await file.OpenStreamForReadAsync())
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                byte[] header = reader.ReadBytes(6);
                                // A .save file is a 6-byte header, a 20-byte SHA-1 hash, then the
                                // data, matching what the .save branch of viewActivated writes.
                                byte[] checksum = reader.ReadBytes(20);
                                byte[] dataWithoutChecksum = reader.ReadBytes((int)(stream.Length - checksum.Length));

                                if (Encoding.UTF8.GetString(header, 0, header.Length) == "% MSF2")
                                {
                                    if (VerifySha1Checksum(dataWithoutChecksum, checksum))
                                    {
                                        string[] data = Encoding.UTF8.GetString(dataWithoutChecksum, 0, dataWithoutChecksum.Length).Split(',');

                                        // Expects three fields, score and two upgrade values; this
                                        // format has no name, clicks, coins or time, so those are
                                        // set to defaults below.
                                        if (data.Length == 3)
                                        {
                                            IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
                                            settings["name"] = "Player";
                                            settings["ScoreKey"] = long.Parse(data[0]);
                                            settings["clicks"] = 0L;
                                            settings["coins"] = 0L;
                                            settings["time"] = 0L;
                                            // A first upgrade of 0 is raised to 1, the starting
                                            // value ResetButton_Click uses; e.g. data 150,0,4
                                            // stores upgrades 1,4.
                                            if (data[1] == "0")
                                            {
                                                data[1] = "1";
                                            }
                                            settings["UpgradesKey"] = long.Parse(data[1]) + "," + long.Parse(data[2]);
                                            settings.Save();
                                            MainPage.Current.LoadData();

                                            MessageBox.Show(AppResources.ImportSuccess, "TheClicker", MessageBoxButton.OK);
                                        }
                                        else
                                        {

                                            MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                                    }

                                }
                            }
                        }

                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Writes current progress to the file chosen in the save picker. For .json it builds the
        /// same checksum string the importers verify and serializes it with the player data; for
        /// .save it writes a header, a SHA-1 hash of the data, then the data. Both paths build the
        /// output in memory, then truncate and overwrite the target file.
        /// </summary>
        async private void viewActivated(CoreApplicationView sender, IActivatedEventArgs activatedArgs)
        {
            try
            {
                var args = activatedArgs as FileSavePickerContinuationEventArgs;
                if (args != null)
                {
                    // Detached as soon as matching args arrive, before the null check, so a
                    // cancelled save also ends the subscription; the ?. checks below then match
                    // neither branch.
                    view.Activated -= viewActivated;
                    StorageFile file = args.File;
                    if (file?.FileType == ".json")
                    {
                        // Same field order and separators as the import check; all copies of this
                        // expression must stay identical.
                        byte[] checksumBytes = CalculateChecksum(
                                        Encoding.UTF8.GetBytes(MainPage.Current.name + "є" + MainPage.Current.score + "б" +
                                                               MainPage.Current.clicks + "а" + MainPage.Current.coinsCollected + "\n" +
                                                               MainPage.Current.timePlayed + "\u0011" +
                                                               (string.Join("У", MainPage.Current.upgrades.Select(u => u.ToString())))));
                        Player player = new Player() { name = MainPage.Current.name, coins = MainPage.Current.score, clicks = MainPage.Current.clicks, coinsCollected = MainPage.Current.coinsCollected, timePlayed = MainPage.Current.timePlayed, upgrades = MainPage.Current.upgrades };
                        // The keys become the JSON properties checksum and player, the members the
                        // importers read from Save.
                        Dictionary<string, object> saveData = new Dictionary<string, object>()
                        {
                            {"checksum", Convert.ToBase64String(checksumBytes, 0, checksumBytes.Length)},
                            { "player", player}
                        };
                        using (MemoryStream mem = new MemoryStream())
                        {
                            // Disposing the writer flushes its buffered text into mem before
                            // ToArray reads it; MemoryStream.ToArray still works after the stream
                            // is closed.
                            using (StreamWriter stream = new StreamWriter(mem))
                                stream.Write(JsonConvert.SerializeObject(saveData));

                            using (Stream save_file = await file.OpenStreamForWriteAsync())
                            {
                                // Truncating first keeps a shorter export from leaving trailing
                                // bytes of an older, longer file.
                                save_file.SetLength(0);
                                var buffer = mem.ToArray();
                                await save_file.WriteAsync(buffer, 0, buffer.Length);
                            }
                            MessageBox.Show(AppResources.ExportSuccess, "TheClicker", MessageBoxButton.OK);
                        }
                    }
                    else if (file?.FileType == ".save")
                    {

                        // Only score and the first two upgrades go into .save; e.g. score 150 with
                        // upgrades 3,2,0 gives the text 150,3,2.
                        var data = Encoding.UTF8.GetBytes(MainPage.Current.score + "," + MainPage.Current.upgrades[0] + "," +
                                                          MainPage.Current.upgrades[1]);
                        var header = Encoding.UTF8.GetBytes("% MSF2");
                        using (MemoryStream mem = new MemoryStream())
                        {
                            using (BinaryWriter writer = new BinaryWriter(mem))
                            {
                                // Write(byte[]) writes raw bytes with no length prefix, so the
                                // file is 6 header bytes, 20 hash bytes and the data; 150,3,2
                                // makes 33 bytes.
                                writer.Write(header);
                                // Compute Hash code for string
                                var sha1 = new SHA1Managed();
                                writer.Write(sha1.ComputeHash(data));
                                writer.Write(data);
                            }
                            using (Stream save_file = await file.OpenStreamForWriteAsync())
                            {
                                save_file.SetLength(0);
                                var buffer = mem.ToArray();
                                await save_file.WriteAsync(buffer, 0, buffer.Length);
                            }
                            MessageBox.Show(AppResources.ExportSuccess, "TheClicker", MessageBoxButton.OK);
                        }

                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Hashes data with MD5 and compares element by element with the stored bytes; arrays of
        /// different length compare unequal.
        /// </summary>
        private static bool VerifyChecksum(byte[] data, byte[] checksum)
        {
            MD5 md5Hash = MD5.Create();
            byte[] hash = md5Hash.ComputeHash(data);
            return System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(hash, checksum);
        }

        /// <summary>
        /// The same check with SHA-1, used for .save files, whose stored hash is 20 bytes.
        /// </summary>
        private static bool VerifySha1Checksum(byte[] data, byte[] checksum)
        {
            var sha1 = new SHA1Managed();
            byte[] hash = sha1.ComputeHash(data);
            return System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(hash, checksum);
        }

        /// <summary>
        /// MD5 for the JSON checksums; callers Base64-encode the 16 result bytes for storage and
        /// comparison.
        /// </summary>
        private byte[] CalculateChecksum(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(data);
            }
        }

        /// <summary>
        /// Opens the file picker for .save, .json and .ocs, then attaches viewActivatedImport,
        /// which receives the chosen file on reactivation.
        /// </summary>
        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            FileOpenPicker fileOpenPicker = new FileOpenPicker();
            fileOpenPicker.SuggestedStartLocation = PickerLocationId.DocumentsLibrary;
            fileOpenPicker.FileTypeFilter.Add(".save");
            fileOpenPicker.FileTypeFilter.Add(".json");
            fileOpenPicker.FileTypeFilter.Add(".ocs");
            fileOpenPicker.ViewMode = PickerViewMode.List;
            fileOpenPicker.PickSingleFileAndContinue();
            view.Activated += viewActivatedImport;
        }

        private void ChangeNameButton_Click(object sender, RoutedEventArgs e)
        {
            // Saves whatever the box holds, an empty string included.
            MainPage.Current.name = PlayerName.Text;
            MainPage.Current.SaveData();
            MessageBox.Show(AppResources.NameChanged, "TheClicker", MessageBoxButton.OK);
        }

        /// <summary>
        /// Produces the same checksum-plus-player JSON as the .json export, but places it on the
        /// clipboard as Base64 text, which ImportBSav_Click accepts back from the BSav box.
        /// </summary>
        private void ExportBSav_Click(object sender, RoutedEventArgs e)
        {
            byte[] checksumBytes = CalculateChecksum(
                                        Encoding.UTF8.GetBytes(MainPage.Current.name + "є" + MainPage.Current.score + "б" +
                                                               MainPage.Current.clicks + "а" + MainPage.Current.coinsCollected + "\n" +
                                                               MainPage.Current.timePlayed + "\u0011" +
                                                               (string.Join("У", MainPage.Current.upgrades.Select(u => u.ToString())))));
            Player player = new Player() { name = MainPage.Current.name, coins = MainPage.Current.score, clicks = MainPage.Current.clicks, coinsCollected = MainPage.Current.coinsCollected, timePlayed = MainPage.Current.timePlayed, upgrades = MainPage.Current.upgrades };
            Dictionary<string, object> saveData = new Dictionary<string, object>()
            {
                {"checksum", Convert.ToBase64String(checksumBytes, 0, checksumBytes.Length)},
                { "player", player}
            };
            // Base64 over the UTF-8 JSON turns the payload into one run of ASCII characters that
            // can be pasted back unchanged.
            Clipboard.SetText(Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(saveData))));
            MessageBox.Show(AppResources.Copied, "TheClicker", MessageBoxButton.OK);
        }

        /// <summary>
        /// Reverses ExportBSav_Click: Base64 text to UTF-8 JSON to Save, then the same checksum
        /// check as the JSON file import before overwriting MainPage fields and saving. Blank input
        /// does nothing; bad Base64 or any other exception shows InvalidInput, while unparseable
        /// JSON or a checksum mismatch shows SaveCorrupt.
        /// </summary>
        private void ImportBSav_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(BSav.Text))
            {
                try
                {
                    byte[] importData = Convert.FromBase64String(BSav.Text);
                    string revData = Encoding.UTF8.GetString(importData, 0, importData.Length);
                    Save save = null;
                    try
                    {
                        // Its own catch gives unparseable JSON the SaveCorrupt message rather than
                        // InvalidInput and leaves save null.
                        save = JsonConvert.DeserializeObject<Save>(revData);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                    }
                    if (save != null)
                    {
                        byte[] checksumBytes = CalculateChecksum(
                                        Encoding.UTF8.GetBytes(save.player.name + "є" + save.player.coins + "б" +
                                                               save.player.clicks + "а" + save.player.coinsCollected + "\n" +
                                                               save.player.timePlayed + "\u0011" +
                                                               (string.Join("У", save.player.upgrades.Select(u => u.ToString())))));

                        // Nothing in MainPage changes unless the recomputed Base64 checksum equals
                        // the stored one.
                        if (save.checksum == Convert.ToBase64String(checksumBytes, 0, checksumBytes.Length))
                        {
                            MainPage.Current.score = save.player.coins;
                            MainPage.Current.upgrades = save.player.upgrades;
                            MainPage.Current.name = save.player.name;
                            MainPage.Current.clicks = save.player.clicks;
                            MainPage.Current.coinsCollected = save.player.coinsCollected;
                            MainPage.Current.timePlayed = save.player.timePlayed;

                            MainPage.Current.SaveData();
                            MessageBox.Show(AppResources.ImportSuccess, "TheClicker", MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageBox.Show(AppResources.SaveCorrupt, "TheClicker", MessageBoxButton.OK);
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(AppResources.InvalidInput, "TheClicker", MessageBoxButton.OK);
                }
            }

        }
    }
}
