// Stand-in for the Windows Phone 7.1 (Silverlight) runtime: the XAML loader behind Application.LoadComponent,
// and {Binding}.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PhoneNamespaces = { "System.Windows.Controls", "System.Windows", "System.Windows.Media.Animation" };

        // "/Assembly;component/Page.xaml", or "/Page.xaml" in the application's assembly
        internal static XElement ReadXaml(Uri uri)
        {
            string path = uri.OriginalString;
            Assembly assembly = Application.Current == null ? null : Application.Current.GetType().Assembly;
            int component = path.IndexOf(";component/");
            if (component >= 0)
            {
                assembly = Assembly.Load(new AssemblyName(path.Substring(1, component - 1)));
                path = path.Substring(component + ";component/".Length);
            }
            using (Stream stream = assembly.GetManifestResourceStream(path.TrimStart('/')))
            {
                if (stream == null)
                    throw new InvalidOperationException("No XAML resource " + uri);
                return XElement.Load(stream);
            }
        }

        internal static void Load(object component, XElement root)
        {
            Dictionary<string, object> scope = new Dictionary<string, object>();
            if (component is FrameworkElement)
                ((FrameworkElement)component).NameScope = scope;
            Fill(component, root, component, scope);
        }

        internal static FrameworkElement LoadTemplate(DataTemplate template, FrameworkElement parent, object item)
        {
            return (FrameworkElement)Create(template.Content, template.Component, parent, null, item);
        }

        private static object Create(XElement e, object component, FrameworkElement parent, Dictionary<string, object> scope, object dataContext)
        {
            string name = e.Name.LocalName;
            string[] namespaces = e.Name.NamespaceName.StartsWith("clr-namespace:")
                ? new[] { e.Name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] } : PhoneNamespaces;
            Type type = (from n in namespaces
                         from a in AppDomain.CurrentDomain.GetAssemblies()
                         select a.GetType(n + "." + name)).FirstOrDefault(t => t != null);
            // An unknown element raises InvalidOperationException here, where Silverlight raises
            // XamlParseException.
            if (type == null)
                throw new InvalidOperationException("XAML: no type for the element " + e.Name);
            object obj = Activator.CreateInstance(type);
            FrameworkElement fe = obj as FrameworkElement;
            if (fe != null)
            {
                fe.Parent = parent;
                if (dataContext != null)
                    fe.DataContext = dataContext;
            }
            Fill(obj, e, component, scope);
            return obj;
        }

        private static void Fill(object obj, XElement e, object component, Dictionary<string, object> scope)
        {
            FrameworkElement fe = obj as FrameworkElement;
            foreach (XElement r in e.Elements().Where(c => c.Name.LocalName.EndsWith(".Resources")).Elements())
            {
                ResourceDictionary resources = (ResourceDictionary)obj.GetType().GetProperty("Resources").GetValue(obj);
                resources[(string)r.Attribute(Xaml + "Key") ?? (string)r.Attribute(Xaml + "Name")] = r.Name.LocalName == "DataTemplate"
                    ? new DataTemplate { Content = r.Elements().First(), Component = component } : Create(r, component, fe, scope, null);
            }
            foreach (XAttribute a in e.Attributes())
            {
                string name = a.Name.LocalName;
                // Attached properties such as Grid.Row are dropped in this stub, so layout is not
                // applied; Silverlight sets them on the element.
                if (a.IsNamespaceDeclaration || name.Contains('.'))
                    continue; // attached properties: layout
                if (name == "Name" && (a.Name.Namespace == Xaml || a.Name.Namespace == XNamespace.None))
                {
                    if (scope != null && obj != component)
                        scope[a.Value] = obj;
                    PropertyInfo nameProperty = obj.GetType().GetProperty("Name");
                    if (nameProperty != null)
                        nameProperty.SetValue(obj, a.Value);
                    continue;
                }
                if (a.Name.Namespace != XNamespace.None)
                    continue;
                EventInfo ev = obj.GetType().GetEvent(name);
                if (ev != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo p = obj.GetType().GetProperty(name);
                // Unknown or read-only attributes are skipped silently here, while Silverlight
                // fails the load with XamlParseException.
                if (p == null || !p.CanWrite)
                    continue; // styles, fonts, layout
                if (a.Value.StartsWith("{Binding"))
                {
                    if (fe != null)
                    {
                        Binding b = ParseBinding(a.Value, fe, component);
                        b.Target = fe;
                        b.TargetProperty = p;
                        fe.Bindings.Add(b);
                        b.Refresh();
                    }
                    continue;
                }
                object value = a.Value.StartsWith("{StaticResource") ? FindResource(fe, a.Value) : FromText(a.Value, p.PropertyType);
                if (value != null && p.PropertyType.IsInstanceOfType(value))
                    p.SetValue(obj, value);
            }
            foreach (XElement c in e.Elements())
            {
                if (c.Name.LocalName.EndsWith(".ItemTemplate"))
                    ((ListBox)obj).ItemTemplate = new DataTemplate { Content = c.Elements().Elements().First(), Component = component };
                if (c.Name.LocalName.Contains('.'))
                    continue; // resources (above), row definitions
                object child = Create(c, component, fe, scope, null);
                if (obj is Panel)
                    ((Panel)obj).Children.Add((UIElement)child);
                else
                    obj.GetType().GetProperty("Content").SetValue(obj, child);
            }
        }

        // {StaticResource Key}: from the element and its parents, then the application
        private static object FindResource(FrameworkElement fe, string markup)
        {
            string key = markup.Trim('{', '}', ' ').Substring("StaticResource".Length).Trim();
            object value;
            for (FrameworkElement f = fe; f != null; f = f.Parent)
                if (f.Resources.TryGetValue(key, out value))
                    return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // A key found nowhere gives null and the property is left unset, unlike Silverlight,
            // which throws for a missing StaticResource.
            return null; // the phone's theme resources
        }

        // {Binding Path=A.B, Source={StaticResource X}, Mode=TwoWay}
        private static Binding ParseBinding(string markup, FrameworkElement fe, object component)
        {
            Binding b = new Binding();
            string body = markup.Substring("{Binding".Length, markup.Length - "{Binding".Length - 1);
            int depth = 0, start = 0;
            for (int i = 0; i <= body.Length; i++)
            {
                if (i < body.Length && body[i] != ',')
                {
                    depth += body[i] == '{' ? 1 : body[i] == '}' ? -1 : 0;
                    continue;
                }
                if (depth > 0)
                    continue;
                string part = body.Substring(start, i - start).Trim();
                start = i + 1;
                int eq = part.IndexOf('=');
                string key = eq < 0 ? "Path" : part.Substring(0, eq).Trim();
                string value = eq < 0 ? part : part.Substring(eq + 1).Trim();
                // Only Path, Mode and Source are read; other binding settings such as Converter or
                // ElementName are ignored here but honoured by Silverlight.
                if (key == "Path")
                    b.Path = value;
                else if (key == "Mode")
                    b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value);
                else if (key == "Source")
                    b.Source = FindResource(fe, value);
            }
            return b;
        }

        private static object FromText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (type.IsEnum)
                    return Enum.Parse(type, text);
                if (type == typeof(Thickness))
                {
                    double[] v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    return v.Length == 4 ? new Thickness(v[0], v[1], v[2], v[3]) : new Thickness(v[0], v[0], v[0], v[0]);
                }
                if (type == typeof(Uri))
                    return new Uri(text, UriKind.RelativeOrAbsolute);
                if (type == typeof(object))
                    return text;
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Values that need a type converter, such as brushes, become null and are not set,
                // whereas Silverlight converts them and throws on text it cannot convert.
                return null; // brushes and the like
            }
        }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode { OneWay, TwoWay }

    // follows Path from Source (or the inherited DataContext), and again whenever an object on the path notifies
    public class Binding
    {
        private readonly List<INotifyPropertyChanged> m_watched = new List<INotifyPropertyChanged>();
        private bool m_updating;

        public string Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
        internal FrameworkElement Target;
        internal PropertyInfo TargetProperty;

        private string[] Steps
        {
            get { return string.IsNullOrEmpty(Path) || Path == "." ? new string[0] : Path.Split('.'); }
        }

        internal void Refresh()
        {
            foreach (INotifyPropertyChanged w in m_watched)
                w.PropertyChanged -= OnSourceChanged;
            m_watched.Clear();
            object value = Source ?? Target.DataContext;
            if (value == null)
                return;
            foreach (string step in Steps)
            {
                if (value is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)value).PropertyChanged += OnSourceChanged;
                    m_watched.Add((INotifyPropertyChanged)value);
                }
                PropertyInfo p = value.GetType().GetProperty(step, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
                if (p == null)
                    return;
                value = p.GetValue(value);
                if (value == null)
                    break;
            }
            Type type = TargetProperty.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
                value = type == typeof(string) ? value.ToString() : Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
            m_updating = true;
            try
            {
                TargetProperty.SetValue(Target, value);
            }
            finally
            {
                m_updating = false;
            }
        }

        internal void UpdateSource()
        {
            if (m_updating || Mode != BindingMode.TwoWay)
                return;
            object owner = Source ?? Target.DataContext;
            string[] steps = Steps;
            for (int i = 0; i < steps.Length - 1 && owner != null; i++)
                owner = owner.GetType().GetProperty(steps[i]).GetValue(owner);
            object value = TargetProperty.GetValue(Target);
            if (owner == null || value == null)
                return;
            PropertyInfo p = owner.GetType().GetProperty(steps[steps.Length - 1]);
            p.SetValue(owner, Convert.ChangeType(value, p.PropertyType));
        }

        private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }
    }
}
