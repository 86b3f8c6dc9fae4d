// Stand-in for the phone's XAML reader, behind Application.LoadComponent and the frame's navigation:
// reads a page's .xaml, which the app's build embeds under its path (see Xaml.targets), and creates its
// element tree of stand-in controls. It sets x:Name and the literal attribute values that a control
// has a property for (Tag, Text, Content), and wires each event attribute (Click="...") to the page's
// handler of that name. Markup extensions ({StaticResource ...}), attached properties (Grid.Row) and
// property elements (Grid.RowDefinitions) are skipped: nothing here lays out or draws.
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Assembly assembly, string path)
        {
            using (var stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
            {
                return XElement.Load(stream);
            }
        }

        internal static void Load(FrameworkElement page, XElement root)
        {
            foreach (XElement child in root.Elements())
            {
                Add(page, Create(page, child));
            }
        }

        private static FrameworkElement Create(FrameworkElement page, XElement xaml)
        {
            Type type = typeof(Button).Assembly.GetType("System.Windows.Controls." + xaml.Name.LocalName, true);
            var element = (FrameworkElement)Activator.CreateInstance(type);
            element.Name = (string)xaml.Attribute(X + "Name");
            foreach (XAttribute attribute in xaml.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.Value.StartsWith("{")))
            {
                EventInfo handler = type.GetEvent(attribute.Name.LocalName);
                PropertyInfo property = type.GetProperty(attribute.Name.LocalName);
                if (handler != null)
                {
                    handler.AddEventHandler(element, Delegate.CreateDelegate(handler.EventHandlerType, page, attribute.Value));
                }
                else if (property != null && property.PropertyType.IsAssignableFrom(typeof(string)))
                {
                    property.SetValue(element, attribute.Value);
                }
            }
            foreach (XElement child in xaml.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                Add(element, Create(page, child));
            }
            return element;
        }

        private static void Add(FrameworkElement parent, FrameworkElement child)
        {
            if (parent is Panel panel)
            {
                panel.Children.Add(child);
            }
            else
            {
                ((ContentControl)parent).Content = child;
            }
        }
    }
}
