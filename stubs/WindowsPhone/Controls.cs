// Stand-in for the Windows Phone 7.1 (Silverlight) runtime: System.Windows.Controls and System.Windows.Media.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; }
        public Brush Background { get; set; }

        public Control()
        {
            IsEnabled = true;
        }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Content is FrameworkElement ? new[] { (FrameworkElement)Content } : new FrameworkElement[0]; }
        }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Content is FrameworkElement ? new[] { (FrameworkElement)Content } : new FrameworkElement[0]; }
        }
    }

    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal override void OnTap()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
            base.OnTap();
        }
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ButtonBase
    {
        private bool? m_isChecked = false;

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked
        {
            get { return m_isChecked; }
            set
            {
                if (value == m_isChecked)
                    return;
                m_isChecked = value;
                OnValueChanged("IsChecked");
                // A null value raises Unchecked here, whereas Silverlight's ToggleButton raises
                // Indeterminate for null.
                RoutedEventHandler handler = value == true ? Checked : Unchecked;
                if (handler != null)
                    handler(this, new RoutedEventArgs());
            }
        }

        internal override void OnTap()
        {
            IsChecked = !(IsChecked == true);
            base.OnTap();
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        private string m_text = "";

        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }

        public string Text
        {
            get { return m_text; }
            set
            {
                m_text = value ?? "";
                OnValueChanged("Text");
            }
        }

        public void Select(int start, int length)
        {
            SelectionStart = start;
            SelectionLength = length;
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new List<UIElement>();
        }

        public List<UIElement> Children { get; private set; }
        public Brush Background { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class StackPanel : Panel
    {
    }

    public class Grid : Panel
    {
    }

    public class Image : FrameworkElement
    {
    }

    public class ProgressBar : Control
    {
    }

    public class DataTemplate
    {
        internal XElement Content;
        internal object Component;
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList RemovedItems { get; private set; }
        public IList AddedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : Control
    {
        private IEnumerable m_itemsSource;
        private int m_selectedIndex = -1;
        internal List<object> Items = new List<object>();
        internal List<FrameworkElement> ItemElements = new List<FrameworkElement>();

        public DataTemplate ItemTemplate { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        // the items are taken once, and each is shown through the ItemTemplate with the item as its DataContext
        public IEnumerable ItemsSource
        {
            get { return m_itemsSource; }
            set
            {
                SelectedIndex = -1;
                m_itemsSource = value;
                Items = value == null ? new List<object>() : value.Cast<object>().ToList();
                ItemElements = Items.Select(item => ItemTemplate == null ? null : XamlLoader.LoadTemplate(ItemTemplate, this, item)).ToList();
            }
        }

        public int SelectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                if (value == m_selectedIndex || value < -1 || value >= Items.Count)
                    return;
                object removed = SelectedItem;
                m_selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs(removed == null ? new object[0] : new[] { removed },
                                                                         SelectedItem == null ? new object[0] : new[] { SelectedItem }));
            }
        }

        public object SelectedItem
        {
            get { return m_selectedIndex < 0 ? null : Items[m_selectedIndex]; }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return ItemElements.Where(e => e != null); }
        }
    }

    // plays its Source: fetched over HTTP, it "plays" for the clip's length read from the WAV header
    public class MediaElement : FrameworkElement
    {
        private int m_playing;

        public Uri Source { get; set; }
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

        public void Play()
        {
            int playing = ++m_playing;
            Uri source = Source;
            SynchronizationContext ui = SynchronizationContext.Current;
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    byte[] clip;
                    using (HttpClient client = new HttpClient())
                        clip = await client.GetByteArrayAsync(source);
                    Console.WriteLine("MediaElement: playing " + source + " (" + clip.Length + " bytes)");
                    // Only a WAV header is understood, so a clip in any other format makes
                    // WaveLength throw and raises MediaFailed, whereas the phone's MediaElement
                    // also plays compressed formats such as MP3; nothing is ever audible.
                    await System.Threading.Tasks.Task.Delay(WaveLength(clip));
                    ui.Post(_ => { if (playing == m_playing && MediaEnded != null) MediaEnded(this, new RoutedEventArgs()); }, null);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("MediaElement: failed " + source + ": " + ex.Message);
                    ui.Post(_ => { if (playing == m_playing && MediaFailed != null) MediaFailed(this, new ExceptionRoutedEventArgs { ErrorException = ex }); }, null);
                }
            });
        }

        public void Stop()
        {
            m_playing++;
        }

        // the data chunk's size over the header's byte rate
        private static TimeSpan WaveLength(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (Text.Encoding.ASCII.GetString(wav, i, 4) == "data")
                    return TimeSpan.FromSeconds((double)Math.Min((uint)BitConverter.ToInt32(wav, i + 4), wav.Length - i - 8) / byteRate);
            }
            throw new FormatException("no WAV data chunk");
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
        public string Name { get; set; }

        public void Begin()
        {
            // Only prints a line: no property is animated and nothing changes over time, unlike
            // Silverlight, where Begin starts the storyboard's animations on their targets.
            Console.WriteLine("Storyboard " + Name + ": Begin");
        }
    }
}
