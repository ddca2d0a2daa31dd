// Stand-in for the phone's host: starts the app as the phone does (App, then the start page or the page URI given
// as the argument, then Loaded) and stands in for the touch screen with commands read from stdin, one a line:
//   show | tap NAME [INDEX] | select NAME INDEX | type NAME TEXT | wait SECONDS | back
// NAME may be CONTROL.NAME for an element inside a user control. After each command it prints a ">" line.
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Phone.Controls;

namespace PhoneHost
{
    public static class Program
    {
        private static PhoneApplicationFrame s_frame;

        public static int Main(string[] args)
        {
            Console.InputEncoding = System.Text.Encoding.UTF8;
            Dispatcher ui = Dispatcher.Start();
            脑筋急转弯.App app = null;
            ui.Invoke(() =>
            {
                app = new 脑筋急转弯.App();
                s_frame = app.RootFrame;
                s_frame.Navigate(new Uri(args.Length > 0 ? args[0] : "/MainPage.xaml", UriKind.Relative));
            });
            Console.WriteLine(">");
            string line;
            // Back ends the session and raises Exit; the frame here keeps no back stack, so unlike
            // the phone, where back returns to the previous page, back never leaves a page for an
            // earlier one.
            while ((line = Console.ReadLine()) != null && line.Trim() != "back")
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (words.Length == 2 && words[0] == "wait")
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                    else if (words.Length > 0)
                        ui.Invoke(() => Execute(words));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
                Console.WriteLine(">");
            }
            ui.Invoke(() => app.RaiseExit());
            return 0;
        }

        private static void Execute(string[] words)
        {
            if (words[0] == "show")
            {
                Show((FrameworkElement)s_frame.Content, "");
                return;
            }
            FrameworkElement element = words.Length > 1 ? Find(words[1]) : null;
            if (element == null)
            {
                Console.WriteLine("no element " + (words.Length > 1 ? words[1] : "named"));
            }
            else if (words[0] == "type" && element is TextBox)
            {
                ((TextBox)element).Text = words.Length > 2 ? words[2] : "";
            }
            else if (words[0] == "select" && element is ListBox && words.Length > 2)
            {
                ((ListBox)element).SelectedIndex = int.Parse(words[2]);
            }
            else if (words[0] == "tap")
            {
                for (FrameworkElement e = element; e != null; e = e.Parent)
                {
                    if (e.Visibility == Visibility.Collapsed || (e is Control && !((Control)e).IsEnabled))
                    {
                        Console.WriteLine(words[1] + " is hidden or disabled");
                        return;
                    }
                }
                ListBox list = element as ListBox;
                if (list != null && words.Length > 2)
                {
                    int index = int.Parse(words[2]);
                    list.SelectedIndex = index;
                    if (index < list.ItemElements.Count && list.ItemElements[index] != null)
                        list.ItemElements[index].OnTap();
                }
                else
                {
                    element.OnTap();
                }
            }
            else
            {
                Console.WriteLine("unknown command: " + string.Join(" ", words));
            }
        }

        private static FrameworkElement Find(string path)
        {
            FrameworkElement element = (FrameworkElement)s_frame.Content;
            foreach (string name in path.Split('.'))
            {
                element = element == null ? null : element.FindName(name) as FrameworkElement;
            }
            return element;
        }

        // the visible elements: kind, name, and text, content, checked state or list items
        private static void Show(FrameworkElement e, string prefix)
        {
            if (e.Visibility == Visibility.Collapsed)
                return;
            string label = e.GetType().Name + (e.Name == null ? "" : " " + prefix + e.Name) + ": ";
            if (e is TextBlock && !string.IsNullOrEmpty(((TextBlock)e).Text))
                Console.WriteLine(label + ((TextBlock)e).Text);
            else if (e is TextBox)
                Console.WriteLine(label + "[" + ((TextBox)e).Text + "]");
            else if (e is CheckBox)
                Console.WriteLine(label + (((CheckBox)e).IsChecked == true ? "[x] " : "[ ] ") + ((CheckBox)e).Content);
            else if (e is ContentControl)
                Console.WriteLine(label + ((ContentControl)e).Content + (((Control)e).IsEnabled ? "" : " (disabled)"));
            else if (e is ListBox)
            {
                ListBox list = (ListBox)e;
                Console.WriteLine(label.TrimEnd());
                for (int i = 0; i < list.Items.Count; i++)
                {
                    string text = list.ItemElements[i] == null ? Convert.ToString(list.Items[i]) : ItemText(list.ItemElements[i]);
                    Console.WriteLine("  [" + i + "] " + text + (i == list.SelectedIndex ? " *" : ""));
                }
                return;
            }
            if (e is UserControl && e.Parent != s_frame)
                prefix += e.Name + ".";
            foreach (FrameworkElement child in e.LogicalChildren)
                Show(child, prefix);
        }

        private static string ItemText(FrameworkElement e)
        {
            if (e is TextBlock)
                return ((TextBlock)e).Text;
            return string.Join(" ", e.LogicalChildren.Select(ItemText).Where(t => !string.IsNullOrEmpty(t)));
        }
    }
}
