/*
 * Starts the app: creates its one frame, makes it the root visual and navigates it to the main
 * page.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace TheClicker
{
    public class App : Application
    {
        public static PhoneApplicationFrame RootFrame { get; private set; }

        // Constructor
        public App()
        {
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
            RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
