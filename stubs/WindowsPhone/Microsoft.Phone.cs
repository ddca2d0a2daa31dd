// Stand-in for the Windows Phone 7.1 runtime: Microsoft.Phone (pages and frame, launchers, network information).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public NavigationContext NavigationContext { get; internal set; }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        // "/Page.xaml?key=value&..." or "/Assembly;component/Page.xaml?...": creates the page that the XAML names
        public bool Navigate(Uri source)
        {
            // Navigation completes inside this call, with Loaded raised at once and no journal or
            // back stack, whereas the phone's frame navigates asynchronously and records each page
            // in its back stack.
            string[] parts = source.OriginalString.Split(new[] { '?' }, 2);
            XElement xaml = XamlLoader.ReadXaml(new Uri(parts[0], UriKind.Relative));
            string className = (string)xaml.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml"));
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in (parts.Length > 1 ? parts[1] : "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split(new[] { '=' }, 2);
                query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
            page.NavigationContext = new NavigationContext(query);
            page.Parent = this;
            Content = page;
            page.RaiseLoaded();
            return true;
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    // the launchers: the phone would open another application; this stand-in prints one line
    internal static class Launcher
    {
        internal static void Show(string task, params object[] fields)
        {
            Console.WriteLine(task + ": " + string.Join(", ", fields).Replace("\r", "\\r").Replace("\n", "\\n"));
        }
    }

    public class EmailComposeTask
    {
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Launcher.Show("EmailComposeTask", "Subject=" + Subject, "Body=" + Body);
        }
    }

    public class SmsComposeTask
    {
        public string Body { get; set; }

        public void Show()
        {
            Launcher.Show("SmsComposeTask", "Body=" + Body);
        }
    }

    public class ShareStatusTask
    {
        public string Status { get; set; }

        public void Show()
        {
            Launcher.Show("ShareStatusTask", "Status=" + Status);
        }
    }

    public enum MarketplaceContentType { Applications, Music }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            Launcher.Show("MarketplaceDetailTask", "ContentType=" + ContentType, "ContentIdentifier=" + ContentIdentifier);
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    using Net = System.Net.NetworkInformation;

    public enum NetworkInterfaceType { None, Ethernet, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma, Loopback }

    public class NetworkInterface
    {
        // the type of this machine's first working interface that is not loopback
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get
            {
                Net.NetworkInterface[] up = Net.NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == Net.OperationalStatus.Up || n.NetworkInterfaceType == Net.NetworkInterfaceType.Loopback).ToArray();
                Net.NetworkInterface first = up.FirstOrDefault(n => n.NetworkInterfaceType != Net.NetworkInterfaceType.Loopback);
                if (first == null)
                    return up.Length > 0 ? NetworkInterfaceType.Loopback : NetworkInterfaceType.None;
                // Every PPP or WWAN interface is reported as GSM, never CDMA, and any other type
                // as Ethernet; the phone instead reports its own current connection.
                switch (first.NetworkInterfaceType)
                {
                    case Net.NetworkInterfaceType.Wireless80211:
                        return NetworkInterfaceType.Wireless80211;
                    case Net.NetworkInterfaceType.Ppp:
                    case Net.NetworkInterfaceType.Wwanpp:
                    case Net.NetworkInterfaceType.Wwanpp2:
                        return NetworkInterfaceType.MobileBroadbandGsm;
                    default:
                        return NetworkInterfaceType.Ethernet;
                }
            }
        }
    }
}
