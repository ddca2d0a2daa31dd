// Stand-in for the Windows Phone 7.1 (Silverlight) runtime: System.Windows.
using System.Collections.Generic;
using System.IO;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; internal set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            // Until Dispatcher.Start has run, this returns null in this stub, unlike Silverlight,
            // where every DependencyObject already has the UI thread's dispatcher.
            get { return Dispatcher.UIThread; }
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<GestureEventArgs> Tap;

        internal virtual void OnTap()
        {
            if (Tap != null)
                Tap(this, new GestureEventArgs());
        }
    }

    public class FrameworkElement : UIElement
    {
        private object m_dataContext;
        private bool m_hasDataContext;
        internal Dictionary<string, object> NameScope;
        internal List<Binding> Bindings = new List<Binding>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public FrameworkElement Parent { get; internal set; }
        public ResourceDictionary Resources { get; private set; }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;

        public FrameworkElement()
        {
            Resources = new ResourceDictionary();
        }

        public object DataContext
        {
            get
            {
                if (m_hasDataContext)
                    return m_dataContext;
                return Parent == null ? null : Parent.DataContext;
            }
            set
            {
                m_dataContext = value;
                m_hasDataContext = true;
                RefreshBindings();
            }
        }

        public object FindName(string name)
        {
            for (FrameworkElement e = this; e != null; e = e.Parent)
            {
                object found;
                if (e.NameScope != null)
                    return e.NameScope.TryGetValue(name, out found) ? found : null;
            }
            return null;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { yield break; }
        }

        internal void RefreshBindings()
        {
            foreach (Binding b in Bindings)
                b.Refresh();
            foreach (FrameworkElement child in LogicalChildren)
                child.RefreshBindings();
        }

        // a TwoWay binding carries a changed value back to its source
        internal void OnValueChanged(string property)
        {
            foreach (Binding b in Bindings)
                if (b.TargetProperty.Name == property)
                    b.UpdateSource();
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            // Only writes the text to the console and returns at once, whereas Silverlight shows a
            // modal dialog, waits for the user and returns a MessageBoxResult.
            Console.WriteLine("MessageBox: " + messageBoxText);
        }
    }

    public class Application
    {
        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; private set; }
        public UIElement RootVisual { get; set; }
        public event EventHandler Exit;

        public Application()
        {
            Resources = new ResourceDictionary();
            Current = this;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, XamlLoader.ReadXaml(resourceLocator));
        }

        // a content file shipped beside the application's assembly
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            // Reads a loose file from disk next to the assembly, whereas Silverlight reads the
            // resource from the application package; ContentType is always null here.
            string path = Path.Combine(Path.GetDirectoryName(Current.GetType().Assembly.Location), uriResource.OriginalString.TrimStart('/'));
            if (!File.Exists(path))
                return null;
            return new StreamResourceInfo(File.OpenRead(path), null);
        }

        internal void RaiseExit()
        {
            if (Exit != null)
                Exit(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(IO.Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public IO.Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString)
        {
            QueryString = queryString;
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }
}

namespace System.Windows.Threading
{
    using System.Collections.Concurrent;
    using System.Threading;

    // The one UI thread and its queue: what is posted to it, and WCF and WebClient completions, run there in order.
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        private readonly Thread m_thread;

        public static Dispatcher UIThread { get; private set; }

        private Dispatcher()
        {
            m_thread = new Thread(Run) { IsBackground = true, Name = "UI" };
        }

        internal static Dispatcher Start()
        {
            UIThread = new Dispatcher();
            UIThread.m_thread.Start();
            return UIThread;
        }

        public bool CheckAccess()
        {
            return Thread.CurrentThread == m_thread;
        }

        public void BeginInvoke(Action a)
        {
            m_queue.Add(a);
        }

        // runs a on the UI thread and waits for it
        internal void Invoke(Action a)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                BeginInvoke(() =>
                {
                    try { a(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (Action a in m_queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    // Exceptions are only printed and the queue goes on, unlike Silverlight, which
                    // raises Application.UnhandledException (an event this stub's Application does
                    // not have).
                    Console.WriteLine("Unhandled exception: " + ex);
                }
            }
        }
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher m_dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            m_dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            m_dispatcher.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (m_dispatcher.CheckAccess())
                d(state);
            else
                m_dispatcher.Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
