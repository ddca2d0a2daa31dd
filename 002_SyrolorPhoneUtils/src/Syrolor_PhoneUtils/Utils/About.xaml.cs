/*
 * Fills an about page: the title and three text lines come from navigation query values keyed
 * AppName, PageTitle and Line1 to Line3, and a list box is filled from an XML app list downloaded
 * only when a network is available. The optional language query value is stored before the
 * download starts and is appended to the AppName element name, so language "En" makes each entry
 * read its AppNameEn child. Tapping an item opens the Marketplace details page for the identifier
 * held in the tapped panel's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Xml.Linq;
using System.Net.NetworkInformation;

namespace Utils
{
    public partial class About : PhoneApplicationPage
    {
        /// <summary>
        /// Suffix for the per-entry name element. Empty means the plain AppName element is read.
        /// </summary>
        private string m_appNamePostFix = "";
        public About()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SetTextBlock(this.ApplicationTitle, "AppName");
            SetTextBlock(this.PageTitle, "PageTitle");
            SetTextBlock(this.textBlockLine1, "Line1");
            SetTextBlock(this.textBlockLine2, "Line2");
            SetTextBlock(this.textBlockLine3, "Line3");
            if (NavigationContext.QueryString.ContainsKey("language"))
            {
                m_appNamePostFix = NavigationContext.QueryString["language"];
            }
             LoadAboutPage(); 
        }

        /// <summary>
        /// When the key is absent the block keeps whatever text it already had.
        /// </summary>
        private void SetTextBlock(TextBlock box, string keyName)
        {
            if (NavigationContext.QueryString.ContainsKey(keyName))
            {
                box.Text = NavigationContext.QueryString[keyName];
            }
        }

        //App字符串更换
        private void LoadAboutPage()
        {
            // Without a network no request is made and the list box stays as it was.
            if(!MyNetwork.IsNetworkAvailable())
            {
                return;
            }
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(syrolor_DownloadStringCompleted);
            client.DownloadStringAsync(new Uri("http://www.apps.example/data/allApps.xml"));
        }

        void syrolor_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A failed download returns quietly and leaves any earlier list in place.
            if (null != e.Error)
            {
                return;
            }
            XElement appListData;
            try
            {
                appListData = XElement.Parse(e.Result);
            }
            catch (System.Xml.XmlException ex)
            {
                return;
            }
            // The query is deferred and runs when the list box enumerates it, reading
            // m_appNamePostFix at that point. Missing child elements cast to null strings rather
            // than throwing.
            IEnumerable<AppLink> query = from link in appListData.Descendants("AppLink")
                                         select new AppLink()
                                         {
                                             PicUrl = (string)link.Element("PicUrl"),
                                             Identifier = (string)link.Element("Identifier"),
                                             AppName = (string)link.Element("AppName" + m_appNamePostFix)
                                         };
            this.listBoxApps.ItemsSource = null;
            this.listBoxApps.ItemsSource = query;
        }

        private void Image_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();

            marketplaceDetailTask.ContentType = MarketplaceContentType.Applications;            
            // The sender is cast to StackPanel and its Tag to string. A sender of any other type
            // throws InvalidCastException.
            marketplaceDetailTask.ContentIdentifier =
                (String)((System.Windows.Controls.StackPanel)(sender)).Tag;

            marketplaceDetailTask.Show();
        }
    }
}
