// Stand-in for the phone SDK's Microsoft.Phone assembly: the phone page and frame, the app bar, and
// the share task, which writes the status it is given to the phone (Phone.Out).
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : Frame
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public List<ApplicationBarIconButton> Buttons { get; } = new List<ApplicationBarIconButton>();
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;

        public void Tap()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class ShareStatusTask
    {
        public string Status { get; set; }

        public void Show()
        {
            WindowsPhone.Phone.Out.WriteLine("[share] " + Status);
        }
    }
}
