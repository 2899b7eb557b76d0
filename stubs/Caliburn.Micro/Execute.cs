// Stand-in for Caliburn.Micro 1.x (not served): runs actions on the UI thread once the bootstrapper
// has recorded the UI dispatcher; with none recorded (tests) actions run inline.
using System;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    public static class Execute
    {
        private static Dispatcher _dispatcher;

        /// <summary>
        /// Records the dispatcher of the calling thread as the UI dispatcher.
        /// </summary>
        public static void InitializeWithDispatcher()
        {
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        // Only overloads that Mono's WindowsBase also has are called (tests run there).

        /// <summary>
        /// Runs the action on the UI thread and waits for it; inline when already there or when no
        /// UI thread is known.
        /// </summary>
        public static void OnUIThread(this Action action)
        {
            var dispatcher = _dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess() || dispatcher.HasShutdownStarted)
            {
                action();
            }
            else
            {
                dispatcher.Invoke(DispatcherPriority.Normal, action);
            }
        }
    }
}
