// Stand-in for the Silverlight runtime of Windows Phone 7 (System.Windows): headless, only the members
// that PrivateDiary and its XAML use. Application.LoadComponent builds a page's elements from its XAML.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel }

    public class RoutedEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }

    public class DataTemplate
    {
        internal XElement Xaml;
    }

    public class FrameworkElement
    {
        internal readonly List<FrameworkElement> Elements = new List<FrameworkElement>();

        public string Name { get; set; }
        public Visibility Visibility { get; set; }
        public Dispatcher Dispatcher { get; } = new Dispatcher();
        public event EventHandler<RoutedEventArgs> Loaded;

        public object FindName(string name)
        {
            return Name == name ? this : Elements.Select(e => e.FindName(name)).FirstOrDefault(e => e != null);
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (FrameworkElement element in Elements)
            {
                element.RaiseLoaded();
            }
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        // The phone's user answers an OKCancel box on the next line of standard input.
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("MessageBox " + caption + ": " + messageBoxText + (button == MessageBoxButton.OKCancel ? " [OK/cancel]" : ""));
            if (button == MessageBoxButton.OK)
            {
                return MessageBoxResult.OK;
            }
            return Console.ReadLine() == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK;
        }
    }

    public class Application
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public FrameworkElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public IList ApplicationLifetimeObjects { get; } = new List<object>();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Build(ReadXaml(component.GetType().Assembly, resourceLocator), component, component);
        }

        // Creates the class named by the x:Class of the application's XAML file at source.
        internal static object CreateComponent(Uri source)
        {
            Assembly assembly = Current.GetType().Assembly;
            return Activator.CreateInstance(assembly.GetType(ReadXaml(assembly, source).Attribute(X + "Class").Value));
        }

        static XElement ReadXaml(Assembly assembly, Uri source)
        {
            using (Stream stream = assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/')))
            {
                return XElement.Load(stream);
            }
        }

        static object Create(XElement xaml)
        {
            string space = xaml.Name.NamespaceName;
            string[] spaces = space.StartsWith("clr-namespace:")
                ? new[] { space.Substring(14).Split(';')[0] }
                : new[] { "System.Windows.Controls", "System.Windows", "System.Windows.Shapes" };
            return Activator.CreateInstance(spaces.Select(s => typeof(Application).Assembly.GetType(s + "." + xaml.Name.LocalName)).First(t => t != null));
        }

        static object Build(XElement xaml, object target, object component)
        {
            foreach (XAttribute attribute in xaml.Attributes())
            {
                EventInfo handler = target.GetType().GetEvent(attribute.Name.LocalName);
                PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)target).Name = attribute.Value;
                }
                else if (attribute.Name.Namespace != XNamespace.None || attribute.Value.StartsWith("{"))
                {
                    continue;
                }
                else if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, attribute.Value));
                }
                else if (property != null && property.CanWrite)
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // Only enum, bool and string values are converted; numbers, brushes or
                    // thicknesses, which the real XAML parser converts, reach SetValue as strings.
                    property.SetValue(target, type.IsEnum ? Enum.Parse(type, attribute.Value) : type == typeof(bool) ? bool.Parse(attribute.Value) : attribute.Value);
                }
            }
            foreach (XElement child in xaml.Elements())
            {
                // Property elements other than these two and ListBox.ItemTemplate are dropped
                // without effect, unlike in real XAML.
                if (child.Name.LocalName == "Application.ApplicationLifetimeObjects")
                {
                    foreach (XElement item in child.Elements())
                    {
                        ((Application)target).ApplicationLifetimeObjects.Add(Build(item, Create(item), component));
                    }
                }
                else if (child.Name.LocalName == "ListBox.ItemTemplate")
                {
                    ((ListBox)target).ItemTemplate = new DataTemplate { Xaml = child.Elements().First() };
                }
                else if (!child.Name.LocalName.Contains('.'))
                {
                    ((FrameworkElement)target).Elements.Add((FrameworkElement)Build(child, Create(child), component));
                }
            }
            return target;
        }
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

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        // Headless: there is no UI thread to wait for, so the action runs at once.
        public void BeginInvoke(Action action)
        {
            action();
        }
    }
}
