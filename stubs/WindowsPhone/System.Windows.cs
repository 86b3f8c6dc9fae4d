// Stand-in for the phone's System.Windows (Silverlight): the application, the base of its elements,
// message boxes and the clipboard. Message boxes and the clipboard write to the phone (Phone.Out),
// and an OK/Cancel box reads its answer, "ok" or "cancel", from the next line.
using System.Collections.Generic;
using System.Linq;
using WindowsPhone;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }

        public FrameworkElement RootVisual { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString.Substring(resourceLocator.OriginalString.IndexOf(";component/") + 11);
            Xaml.Load((FrameworkElement)component, Xaml.Read(component.GetType().Assembly, path));
        }
    }

    public class FrameworkElement
    {
        public string Name { get; set; }
        public object Tag { get; set; }

        public object FindName(string name)
        {
            return Elements().FirstOrDefault(element => element.Name == name);
        }

        // This element and all those below it, in the order of its XAML: how the phone reads a page.
        public IEnumerable<FrameworkElement> Elements()
        {
            return new[] { this }.Concat(ChildElements().SelectMany(child => child.Elements()));
        }

        internal virtual IEnumerable<FrameworkElement> ChildElements()
        {
            return Enumerable.Empty<FrameworkElement>();
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Phone.Out.WriteLine("[message] " + caption + ": " + messageBoxText);
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }
            return Phone.Ask("ok or cancel?").Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }

    public static class Clipboard
    {
        public static void SetText(string text)
        {
            Phone.Out.WriteLine("[clipboard] " + text);
        }
    }
}
