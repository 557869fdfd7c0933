// Stand-in for the Windows Phone 7 runtime: Silverlight's controls, panels and shapes. They hold what the
// app sets on them and draw nothing.
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
            element.Left = length;
        }

        public static void SetTop(UIElement element, double length)
        {
            element.Top = length;
        }

        public static void SetZIndex(UIElement element, int value)
        {
            element.ZIndex = value;
        }
    }

    [ContentProperty("Content")]
    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public ControlTemplate Template { get; set; }

        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    [ContentProperty("Content")]
    public class ControlTemplate
    {
        public FrameworkElement Content { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// This stub types Foreground as SolidColorBrush, where Silverlight's TextBlock takes any
        /// Brush.
        /// </summary>
        public SolidColorBrush Foreground { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; } = string.Empty;
    }

    public class Image : FrameworkElement
    {
        public BitmapImage Source { get; set; }
    }
}

namespace System.Windows.Shapes
{
    /// <summary>
    /// Silverlight's shapes have Fill and Stroke, but these stubs have neither, so XamlLoader
    /// passes over such attributes.
    /// </summary>
    public class Ellipse : FrameworkElement
    {
    }

    public class Rectangle : FrameworkElement
    {
    }
}
