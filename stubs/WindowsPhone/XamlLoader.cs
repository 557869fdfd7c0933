// Stand-in for the Windows Phone 7 runtime: the XAML reader behind Application.LoadComponent. It fails on an
// element type, a handler or a resource that it can't find, and passes over an attribute that the element's
// type has no member for (such attributes are only about drawing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace WindowsPhone
{
    /// <summary>
    /// Builds a XAML document onto the component that its x:Class names.
    /// </summary>
    internal class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// The CLR namespaces of the default XAML namespace; the markup step names the same.
        /// </summary>
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Shapes"
        };

        /// <summary>
        /// The phone theme's resources that the app's XAML names.
        /// </summary>
        private static readonly ResourceDictionary Theme = new ResourceDictionary
        {
            { "PhoneFontFamilyNormal", "Segoe WP" },
            { "PhoneFontSizeNormal", 20.0 },
            { "PhoneForegroundBrush", new SolidColorBrush(Colors.White) }
        };

        private readonly object component;
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        // The resources of the elements being built, innermost first
        private readonly List<ResourceDictionary> scope = new List<ResourceDictionary>();

        private XamlLoader(object component)
        {
            this.component = component;
        }

        public static void Load(object component, XElement root)
        {
            XamlLoader loader = new XamlLoader(component);
            loader.Fill(component, root);
            if (component is FrameworkElement element)
            {
                element.Names = loader.names;
            }
        }

        /// <summary>
        /// Turns an attribute's text into the value of a member of the given type.
        /// </summary>
        internal static object Convert(object value, Type type)
        {
            if (!(value is string text) || type == typeof(string) || type == typeof(object))
            {
                return value;
            }
            if (type == typeof(SolidColorBrush))
            {
                return new SolidColorBrush((Color)typeof(Colors).GetProperty(text).GetValue(null));
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private object Create(XElement element)
        {
            Type type = TypeOf(element.Name) ?? throw new InvalidOperationException("Unknown element type " + element.Name);
            object instance = Activator.CreateInstance(type);
            Fill(instance, element);
            string name = (string)element.Attribute(X + "Name");
            // Names inside a template are the template's own
            if (name != null && !element.Ancestors().Any(a => a.Name.LocalName == "ControlTemplate"))
            {
                names[name] = instance;
            }
            return instance;
        }

        private void Fill(object instance, XElement element)
        {
            ResourceDictionary resources = (instance as FrameworkElement)?.Resources;
            if (resources != null)
            {
                scope.Insert(0, resources);
            }
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
            {
                SetAttribute(instance, attribute);
            }
            foreach (XElement child in element.Elements())
            {
                // A content child fills the property that its parent's ContentProperty names, a property element
                // (Owner.Property) that property
                string[] parts = child.Name.LocalName.Split('.');
                Type owner = parts.Length == 1 ? instance.GetType()
                    : TypeOf(child.Name.Namespace + parts[0]) ?? throw new InvalidOperationException("Unknown type " + child.Name);
                string name = parts.Length == 2 ? parts[1] : owner.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name
                    ?? throw new InvalidOperationException(element.Name + " takes no content");
                PropertyInfo property = owner.IsInstanceOfType(instance) ? instance.GetType().GetProperty(name) : null;
                // An attached collection, such as i:Interaction.Triggers, comes from its owner's static Get method
                object target = property != null ? property.GetValue(instance) : owner.GetMethod("Get" + name).Invoke(null, new[] { instance });
                foreach (XElement value in parts.Length == 1 ? new[] { child } : child.Elements())
                {
                    Add(target, v => property.SetValue(instance, v), value);
                }
            }
            if (resources != null)
            {
                scope.RemoveAt(0);
            }
        }

        /// <summary>
        /// Builds a child element and adds it to a dictionary (by x:Key or x:Name) or a list, or else sets it.
        /// </summary>
        private void Add(object target, Action<object> set, XElement child)
        {
            object value = Create(child);
            if (target is IDictionary dictionary)
            {
                dictionary.Add((string)child.Attribute(X + "Key") ?? (string)child.Attribute(X + "Name"), value);
            }
            else if (target is IList list)
            {
                list.Add(value);
            }
            else
            {
                set(value);
            }
        }

        private void SetAttribute(object instance, XAttribute attribute)
        {
            string[] parts = attribute.Name.LocalName.Split('.');
            object value = Value(attribute.Value);
            if (parts.Length == 2)
            {
                // An attached property goes through its owner's static Set method
                XNamespace ns = attribute.Name.Namespace == XNamespace.None ? Presentation : attribute.Name.Namespace;
                MethodInfo set = TypeOf(ns + parts[0])?.GetMethod("Set" + parts[1]);
                set?.Invoke(null, new[] { instance, Convert(value, set.GetParameters()[1].ParameterType) });
                return;
            }
            EventInfo handler = instance.GetType().GetEvent(parts[0]);
            if (handler != null)
            {
                MethodInfo method = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new InvalidOperationException("No handler " + attribute.Value + " on " + component.GetType());
                handler.AddEventHandler(instance, Delegate.CreateDelegate(handler.EventHandlerType, component, method));
                return;
            }
            PropertyInfo property = instance.GetType().GetProperty(parts[0]);
            property?.SetValue(instance, Convert(value, property.PropertyType));
        }

        /// <summary>
        /// An attribute's text, or the resource that {StaticResource Key} names: from the resources in scope,
        /// then the application's, then the phone theme's.
        /// </summary>
        private object Value(string text)
        {
            if (!text.StartsWith("{StaticResource "))
            {
                return text;
            }
            string key = text.Substring(16).TrimEnd('}').Trim();
            foreach (ResourceDictionary resources in scope.Append(Application.Current.Resources).Append(Theme))
            {
                if (resources.TryGetValue(key, out object resource))
                {
                    return resource;
                }
            }
            throw new InvalidOperationException("No resource " + key);
        }

        /// <summary>
        /// The type that a XAML name stands for, looked up in the stand-in and in the app whatever assembly a
        /// clr-namespace names; null when there is none.
        /// </summary>
        private Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> clrNamespaces = ns == Presentation ? PresentationNamespaces
                : ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : Enumerable.Empty<string>();
            Assembly[] assemblies = { typeof(XamlLoader).Assembly, component.GetType().Assembly };
            return clrNamespaces.SelectMany(n => assemblies.Select(a => a.GetType(n + "." + name.LocalName))).FirstOrDefault(t => t != null);
        }
    }
}
