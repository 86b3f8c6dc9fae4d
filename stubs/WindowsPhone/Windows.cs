// Stand-in for the phone's Windows Runtime parts that TheClicker uses: files, the file pickers, the
// app's view and the activation that brings a picker's result back. A picker writes what it offers to
// the phone (Phone.Out) and reads the path of a file on this machine from the next line; once the tap
// that opened it has ended, the view's Activated event hands that file to the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel.Activation;
using Windows.Storage;
using WindowsPhone;

namespace Windows.Storage
{
    public sealed class StorageFile
    {
        public StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public string FileType => System.IO.Path.GetExtension(Path);

        public Task<Stream> OpenStreamForReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(Path));
        }

        public Task<Stream> OpenStreamForWriteAsync()
        {
            return Task.FromResult<Stream>(File.Open(Path, FileMode.OpenOrCreate, FileAccess.ReadWrite));
        }
    }
}

namespace Windows.Storage.Pickers
{
    public enum PickerLocationId
    {
        DocumentsLibrary
    }

    public enum PickerViewMode
    {
        List
    }

    public sealed class FileSavePicker
    {
        public PickerLocationId SuggestedStartLocation { get; set; }
        public IDictionary<string, IList<string>> FileTypeChoices { get; } = new Dictionary<string, IList<string>>();
        public string SuggestedFileName { get; set; }

        public void PickSaveFileAndContinue()
        {
            Phone.Out.WriteLine("[save picker] " + SuggestedFileName + "; " + string.Join("; ", FileTypeChoices.Keys));
            var path = Phone.Ask("path of the file to save (empty to cancel):");
            Phone.ContinueWith(new FileSavePickerContinuationEventArgs { File = path == "" ? null : new StorageFile(path) });
        }
    }

    public sealed class FileOpenPicker
    {
        public PickerLocationId SuggestedStartLocation { get; set; }
        public IList<string> FileTypeFilter { get; } = new List<string>();
        public PickerViewMode ViewMode { get; set; }

        public void PickSingleFileAndContinue()
        {
            Phone.Out.WriteLine("[open picker] " + string.Join(" ", FileTypeFilter));
            var path = Phone.Ask("path of the file to open (empty to cancel):");
            Phone.ContinueWith(new FileOpenPickerContinuationEventArgs { Files = path == "" ? new StorageFile[0] : new[] { new StorageFile(path) } });
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public interface IActivatedEventArgs
    {
    }

    public sealed class FileOpenPickerContinuationEventArgs : IActivatedEventArgs
    {
        public IReadOnlyList<StorageFile> Files { get; internal set; }
    }

    public sealed class FileSavePickerContinuationEventArgs : IActivatedEventArgs
    {
        public StorageFile File { get; internal set; }
    }
}

namespace Windows.ApplicationModel.Core
{
    public static class CoreApplication
    {
        private static readonly CoreApplicationView view = new CoreApplicationView();

        public static CoreApplicationView GetCurrentView()
        {
            return view;
        }
    }

    public sealed class CoreApplicationView
    {
        public event Action<CoreApplicationView, IActivatedEventArgs> Activated;

        internal void Activate(IActivatedEventArgs args)
        {
            Activated?.Invoke(this, args);
        }
    }
}
