// Stand-in for the phone itself, the part of it that the other stand-ins share: where its screens
// and prompts write and read (the terminal, or a test's reader and writer), and its UI thread, which
// runs each tap to its end before the next one and then hands a picker's result back to the app.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using Windows.ApplicationModel.Activation;
using Windows.ApplicationModel.Core;

namespace WindowsPhone
{
    public static class Phone
    {
        public static TextReader In = Console.In;
        public static TextWriter Out = Console.Out;

        private static readonly UiThread uiThread = new UiThread();
        private static IActivatedEventArgs continuation;

        // Runs a tap (or the app's start) on the UI thread, the continuations of its async work
        // included; if it opened a picker, the app is then reactivated with the picked file.
        public static void Run(Action tap)
        {
            uiThread.Run(tap);
            IActivatedEventArgs args = continuation;
            continuation = null;
            if (args != null)
            {
                uiThread.Run(() => CoreApplication.GetCurrentView().Activate(args));
            }
        }

        internal static void ContinueWith(IActivatedEventArgs args)
        {
            continuation = args;
        }

        internal static string Ask(string prompt)
        {
            Out.WriteLine(prompt);
            return In.ReadLine() ?? "";
        }

        private sealed class UiThread : SynchronizationContext
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            private int operations;

            public override void Post(SendOrPostCallback callback, object state)
            {
                queue.Add(() => callback(state));
            }

            // An async void handler counts as an operation from its start to its end.
            public override void OperationStarted()
            {
                Interlocked.Increment(ref operations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref operations);
                queue.Add(() => { });
            }

            public void Run(Action action)
            {
                SynchronizationContext previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    action();
                    while (operations > 0 || queue.Count > 0)
                    {
                        queue.Take()();
                    }
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }
    }
}
