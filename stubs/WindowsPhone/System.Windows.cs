// Stand-in for the Windows Phone 7 runtime: Silverlight's System.Windows. It holds the element tree that
// the app's XAML and code build, and draws nothing.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Xml.Linq;
using WindowsPhone;

namespace System.Windows
{
    /// <summary>
    /// The application; Current is the one created last.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public UIElement RootVisual { get; set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the XAML embedded in the component's assembly, at the path after ";component/", onto the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString.Split(";component/")[1];
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                XamlLoader.Load(component, XDocument.Load(stream ?? throw new IOException("No XAML at " + resourceLocator)).Root);
            }
        }

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            UnhandledException?.Invoke(this, e);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exceptionObject)
        {
            ExceptionObject = exceptionObject;
        }

        public Exception ExceptionObject { get; }

        public bool Handled { get; set; }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public double Opacity { get; set; } = 1;

        // Canvas.Left, Canvas.Top and Canvas.ZIndex of the element
        internal double Left;
        internal double Top;
        internal int ZIndex;
    }

    public class FrameworkElement : UIElement
    {
        private Style style;

        // The elements that the XAML names, for FindName
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        /// <summary>
        /// Setting a style sets each of its setters' properties on the element.
        /// </summary>
        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                foreach (Setter setter in value.Setters)
                {
                    PropertyInfo property = GetType().GetProperty(setter.Property);
                    property.SetValue(this, XamlLoader.Convert(setter.Value, property.PropertyType));
                }
            }
        }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out object element) ? element : null;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public List<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        public string Property { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// Asks the phone's user, who answers OK or Cancel.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Phone.AnswerMessageBox(caption, messageBoxText);
        }
    }

    public enum MessageBoxButton
    {
        OKCancel
    }

    public enum MessageBoxResult
    {
        OK,
        Cancel
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Markup
{
    /// <summary>
    /// Names the property that an element's XAML children fill.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
