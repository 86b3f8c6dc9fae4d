// Stand-in for the phone's System.Windows.Controls and System.Windows.Navigation (Silverlight): the
// controls and panels that TheClicker's pages use, the page, and the frame that navigates between
// pages. A button's tap is Tap(), called by the phone stand-in. No rendering or layout.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Navigation;
using System.Xml.Linq;
using WindowsPhone;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();

        internal override IEnumerable<FrameworkElement> ChildElements()
        {
            return Children;
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }

        internal override IEnumerable<FrameworkElement> ChildElements()
        {
            return Content is FrameworkElement element ? new[] { element } : new FrameworkElement[0];
        }
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        public void Tap()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Page : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo()
        {
            OnNavigatedTo(new NavigationEventArgs());
        }
    }

    // Creates a new page for each forward navigation, from the x:Class of the .xaml that the URI
    // names, and shows the page before it again on back.
    public class Frame : ContentControl
    {
        private readonly Stack<Page> pages = new Stack<Page>();

        public bool CanGoBack => pages.Count > 1;

        public void Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XElement xaml = Xaml.Read(app, source.OriginalString);
            var page = (Page)Activator.CreateInstance(app.GetType((string)xaml.Attribute(Xaml.X + "Class"), true));
            page.NavigationService = new NavigationService(this);
            pages.Push(page);
            Show(page);
        }

        public void GoBack()
        {
            pages.Pop();
            Show(pages.Peek());
        }

        private void Show(Page page)
        {
            Content = page;
            page.NavigatedTo();
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public sealed class NavigationService
    {
        private readonly Controls.Frame frame;

        internal NavigationService(Controls.Frame frame)
        {
            this.frame = frame;
        }

        public void Navigate(Uri source)
        {
            frame.Navigate(source);
        }
    }
}
