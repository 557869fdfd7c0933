// Stand-in for the Windows Phone 7 runtime: Silverlight's brushes, images and storyboards, and the Blend SDK's
// triggers and actions. Nothing is drawn, so a storyboard has no frames to play.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
    public readonly record struct Color(byte A, byte R, byte G, byte B);

    public static class Colors
    {
        public static Color Red => new Color(255, 255, 0, 0);

        public static Color White => new Color(255, 255, 255, 255);
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    [ContentProperty("Children")]
    public class Storyboard
    {
        public List<DoubleAnimationUsingKeyFrames> Children { get; } = new List<DoubleAnimationUsingKeyFrames>();

        public void Begin()
        {
        }
    }

    [ContentProperty("KeyFrames")]
    public class DoubleAnimationUsingKeyFrames
    {
        public List<EasingDoubleKeyFrame> KeyFrames { get; } = new List<EasingDoubleKeyFrame>();
    }

    public class EasingDoubleKeyFrame
    {
    }
}

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the triggers attached to an element.
    /// </summary>
    public static class Interaction
    {
        private static readonly ConditionalWeakTable<FrameworkElement, TriggerCollection> triggers = new ConditionalWeakTable<FrameworkElement, TriggerCollection>();

        public static TriggerCollection GetTriggers(FrameworkElement element)
        {
            return triggers.GetValue(element, owner => new TriggerCollection(owner));
        }
    }

    /// <summary>
    /// A trigger added here listens to its element's event.
    /// </summary>
    public class TriggerCollection : Collection<EventTrigger>
    {
        private readonly FrameworkElement owner;

        internal TriggerCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, EventTrigger item)
        {
            base.InsertItem(index, item);
            owner.GetType().GetEvent(item.EventName).AddEventHandler(owner, new RoutedEventHandler(item.Fire));
        }
    }

    /// <summary>
    /// Runs its actions when the event named EventName is raised.
    /// </summary>
    [ContentProperty("Actions")]
    public class EventTrigger
    {
        public string EventName { get; set; }

        public List<TriggerAction> Actions { get; } = new List<TriggerAction>();

        internal void Fire(object sender, RoutedEventArgs e)
        {
            foreach (TriggerAction action in Actions)
            {
                action.Invoke(e);
            }
        }
    }

    public abstract class TriggerAction
    {
        protected internal abstract void Invoke(object parameter);
    }
}

namespace Microsoft.Expression.Interactivity.Media
{
    /// <summary>
    /// Begins its storyboard when its trigger fires.
    /// </summary>
    public class ControlStoryboardAction : System.Windows.Interactivity.TriggerAction
    {
        public Storyboard Storyboard { get; set; }

        protected internal override void Invoke(object parameter)
        {
            Storyboard.Begin();
        }
    }
}
