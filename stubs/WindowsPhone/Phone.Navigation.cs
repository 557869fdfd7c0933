// Stand-in for the Windows Phone 7 runtime: Microsoft.Phone's frame, pages and application service, and
// Silverlight's navigation. A navigation creates a new page and calls the page's own overrides.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace System.Windows.Navigation
{
    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri, Exception exception)
        {
            Uri = uri;
            Exception = exception;
        }

        public Uri Uri { get; }

        public Exception Exception { get; }

        public bool Handled { get; set; }
    }
}

namespace Microsoft.Phone.Controls
{
    [ContentProperty("Content")]
    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; set; }

        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    /// <summary>
    /// Shows one page at a time; the pages that it leaves go on its back stack.
    /// </summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        private readonly Stack<(Uri, PhoneApplicationPage)> backStack = new Stack<(Uri, PhoneApplicationPage)>();
        private Uri source;

        public PhoneApplicationFrame()
        {
            // The first frame that the app creates is the one that the phone navigates.
            WindowsPhone.Phone.Frame ??= this;
        }

        public PhoneApplicationPage Content { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Creates the page that the uri names in the app's assembly (/MainPage.xaml: the app's namespace's
        /// MainPage) and shows it. A page that fails to construct raises NavigationFailed, and unhandled it
        /// goes on as an unhandled exception.
        /// </summary>
        public bool Navigate(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                Type app = Application.Current.GetType();
                string name = app.Namespace + "." + Path.GetFileNameWithoutExtension(source.OriginalString);
                page = (PhoneApplicationPage)Activator.CreateInstance(app.Assembly.GetType(name, true));
            }
            catch (Exception exception)
            {
                NavigationFailedEventArgs failed = new NavigationFailedEventArgs(source, (exception as TargetInvocationException)?.InnerException ?? exception);
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled)
                {
                    ExceptionDispatchInfo.Throw(failed.Exception);
                }
                return false;
            }
            if (Content != null)
            {
                backStack.Push((this.source, Content));
            }
            Show(source, page);
            return true;
        }

        /// <summary>
        /// Shows the page before this one again; false when there is none.
        /// </summary>
        internal bool GoBack()
        {
            if (backStack.Count == 0)
            {
                return false;
            }
            (Uri uri, PhoneApplicationPage page) = backStack.Pop();
            Show(uri, page);
            return true;
        }

        private void Show(Uri uri, PhoneApplicationPage page)
        {
            Content?.OnNavigatedFrom(new NavigationEventArgs(uri));
            source = uri;
            page.NavigationService = new NavigationService(this);
            Content = page;
            page.RaiseLoaded();
            Navigated?.Invoke(this, new NavigationEventArgs(uri));
        }
    }
}

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// The application's lifetime object that App.xaml declares; it becomes Current.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        // The phone never sends the app to the background, so these two are never raised.
        public event EventHandler<ActivatedEventArgs> Activated { add { } remove { } }

        public event EventHandler<DeactivatedEventArgs> Deactivated { add { } remove { } }

        internal void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}
