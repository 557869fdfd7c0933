// Stand-in for the Windows Phone 7 device: the phone's part. The console phone and the tests do all that a
// user does through it: launch, tap, type, the Back key, waiting and answering a message box.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    /// <summary>
    /// The phone that runs the app. An exception that the app's code throws from any action is raised as
    /// Application.UnhandledException; unless a handler marks it handled, the app closes.
    /// </summary>
    public static class Phone
    {
        /// <summary>
        /// The frame that the app created first; the phone navigates it at launch.
        /// </summary>
        internal static PhoneApplicationFrame Frame;

        public static bool IsRunning { get; private set; }

        /// <summary>
        /// The page on the screen.
        /// </summary>
        public static PhoneApplicationPage Page => Frame?.Content;

        /// <summary>
        /// The user's answer to a message box, given its caption and text.
        /// </summary>
        public static Func<string, string, MessageBoxResult> AnswerMessageBox { get; set; } = (caption, text) => MessageBoxResult.Cancel;

        /// <summary>
        /// What the page shows: its name, then each text, text box, button and image.
        /// </summary>
        public static string Screen
        {
            get
            {
                if (!IsRunning)
                {
                    return "The app has closed.";
                }
                List<UIElement> elements = Elements(Page).ToList();
                IEnumerable<string> lines = elements.OfType<TextBlock>().Where(t => t.Opacity > 0).Select(t => "text: " + t.Text.TrimEnd('\n').Replace("\n", "\n        "))
                    .Concat(elements.OfType<TextBox>().Select(t => "box: " + t.Text))
                    .Concat(elements.OfType<Button>().Where(b => b.Content != null).Select(b => "button: " + b.Content))
                    .Concat(elements.OfType<Image>().Select(i => "image: " + i.Source?.UriSource));
                return Page.GetType().Name + string.Concat(lines.Select(line => "\n  " + line));
            }
        }

        /// <summary>
        /// Starts the app from its folder and opens the start page that its manifest names. A new install
        /// starts with nothing stored.
        /// </summary>
        public static void Launch<TApp>(bool newInstall = false) where TApp : Application, new()
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(TApp).Assembly.Location));
            IsolatedStorageSettings.Reset(newInstall);
            DispatcherTimer.StopAll();
            Frame = null;
            IsRunning = true;
            Run(() =>
            {
                new TApp();
                PhoneApplicationService.Current.RaiseLaunching();
                XElement task = XDocument.Load("Properties/WMAppManifest.xml").Descendants("DefaultTask").Single();
                Frame.Navigate(new Uri("/" + (string)task.Attribute("NavigationPage"), UriKind.Relative));
            });
        }

        /// <summary>
        /// Taps the button that shows the text.
        /// </summary>
        public static void Tap(string text)
        {
            Button button = Elements(Page).OfType<Button>().LastOrDefault(b => text.Equals(b.Content))
                ?? throw new ArgumentException("No button \"" + text + "\" on " + Page.GetType().Name);
            Run(button.RaiseClick);
        }

        /// <summary>
        /// Taps the page at a point: the topmost button whose box holds it gets the tap.
        /// </summary>
        public static void Tap(double x, double y)
        {
            Button button = Elements(Page).OfType<Button>().LastOrDefault(b => Holds(b, x, y));
            if (button != null)
            {
                Run(button.RaiseClick);
            }
        }

        /// <summary>
        /// Types into the page's text box.
        /// </summary>
        public static void Type(string text)
        {
            TextBox box = Elements(Page).OfType<TextBox>().FirstOrDefault() ?? throw new ArgumentException("No text box on " + Page.GetType().Name);
            box.Text = text;
        }

        /// <summary>
        /// The hardware Back key: unless the page cancels it, the frame goes back a page, or the app closes
        /// when there is none and its settings are saved.
        /// </summary>
        public static void Back()
        {
            Run(() =>
            {
                CancelEventArgs e = new CancelEventArgs();
                Page.OnBackKeyPress(e);
                if (!e.Cancel && !Frame.GoBack())
                {
                    IsolatedStorageSettings.ApplicationSettings.Save();
                    PhoneApplicationService.Current.RaiseClosing();
                    IsRunning = false;
                }
            });
        }

        /// <summary>
        /// Lets the seconds pass on the phone's clock.
        /// </summary>
        public static void Wait(double seconds)
        {
            Run(() => DispatcherTimer.Advance(TimeSpan.FromSeconds(seconds)));
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(exception);
                Application.Current?.RaiseUnhandledException(e);
                if (!e.Handled)
                {
                    Console.Error.WriteLine("The app closed on an unhandled exception: " + exception.GetType() + ": " + exception.Message);
                    IsRunning = false;
                }
            }
            if (!IsRunning)
            {
                DispatcherTimer.StopAll();
            }
        }

        /// <summary>
        /// The page's elements in the order that they are drawn: a later child, or a higher ZIndex, on top.
        /// </summary>
        private static IEnumerable<UIElement> Elements(UIElement element)
        {
            IEnumerable<UIElement> children = element is Panel panel ? panel.Children.OrderBy(c => c.ZIndex)
                : element is PhoneApplicationPage page && page.Content != null ? new[] { page.Content } : Enumerable.Empty<UIElement>();
            return children.SelectMany(Elements).Prepend(element);
        }

        /// <summary>
        /// Whether a button's box holds the point: its Canvas.Left and Top, with its Width and Height, or its
        /// template's where it sets none.
        /// </summary>
        private static bool Holds(Button button, double x, double y)
        {
            double width = double.IsNaN(button.Width) ? button.Template?.Content?.Width ?? 0 : button.Width;
            double height = double.IsNaN(button.Height) ? button.Template?.Content?.Height ?? 0 : button.Height;
            return x >= button.Left && x < button.Left + width && y >= button.Top && y < button.Top + height;
        }
    }
}
