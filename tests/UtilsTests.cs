/*
 * Tests the Utils library in this process: isolated storage files, the XML-backed list and value
 * stores, the digit-only text box filter, string conversions, the network checks and the About
 * page. The isolated store is one per process, so the assembly attribute runs all tests one after
 * another, and each storage test deletes the files it relies on before and after use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Navigation;
using Utils;
using Xunit;

// the isolated store is one per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class UtilsTests
    {
        [Fact]
        public void IsoStoreSavesReadsAppendsAndDeletesFiles()
        {
            // Missing directories in the path are created on save.
            IsoStore.SaveToIsoStore("cache/a.txt", Encoding.UTF8.GetBytes("saved"));
            Assert.Equal("saved", IsoStore.ReadFile("cache/a.txt"));
            IsoStore.SaveToIsoStore("cache/sub/a.bin", new byte[2 * 1024 * 1024]);
            // Usage is reported in whole megabytes: the 2 MiB file counts as 2 and the five-byte
            // file does not raise it to 3.
            Assert.Equal(2, IsoStore.GetAppDiskUsage());
            Assert.Equal(2, IsoStore.GetDirectoryDiskUsage("cache"));
            // The whole "cache" tree goes, so its usage drops to 0.
            IsoStore.DeleteCacheDirectory();
            Assert.False(IsoStore.FileExists("cache/a.txt"));
            Assert.Equal(0, IsoStore.GetDirectoryDiskUsage("cache"));

            IsoStore.DeleteFile("blocks.txt");
            IsoStore.AppendUnicodeToTxtFile("blocks.txt", "问题一\r\n答案一\r\n\r\n");
            IsoStore.AppendUnicodeToTxtFile("blocks.txt", "问题二\r\n");
            // Blocks are split after each empty line and keep their own line breaks; a last block
            // with no empty line after it is still returned.
            Assert.Equal(new List<string> { "问题一\r\n答案一\r\n\r\n", "问题二\r\n" }, IsoStore.ReadTextFileContentsSeperatedByEmptyLines("blocks.txt"));

            IsoStore.DeleteFile("blocks.txt");
            Assert.False(IsoStore.FileExists("blocks.txt"));
            // A missing file reads as an empty list and an empty string rather than failing.
            Assert.Empty(IsoStore.ReadTextFileContentsSeperatedByEmptyLines("blocks.txt"));
            Assert.Equal("", IsoStore.ReadFile("blocks.txt"));
        }

        [Fact]
        public void TListStoreSavesReloadsAndDeletes()
        {
            // Deleting first gives an empty start regardless of earlier runs.
            TListStore<string> store = new TListStore<string>("list.xml");
            store.DeleteLocalFile();
            Assert.Empty(store.CurrentList);
            store.CurrentList.Add("一");
            store.CurrentList.Add("二");
            store.SaveToFile();

            // A new instance reads what SaveToFile wrote.
            Assert.Equal(new[] { "一", "二" }, new TListStore<string>("list.xml").CurrentList);
            store.DeleteLocalFile();
            // After the file is deleted, Reload leaves an empty list.
            store.Reload();
            Assert.Empty(store.CurrentList);

            IsoStore.SaveToIsoStore("list.xml", Encoding.UTF8.GetBytes("<not xml"));
            // A file that is not valid XML loads as an empty list.
            Assert.Empty(new TListStore<string>("list.xml").CurrentList);
        }

        [Fact]
        public void TFileStoreSavesReloadsAndDeletes()
        {
            TFileStore<string> store = new TFileStore<string>("value.xml", "default");
            store.DeleteLocalFile();
            Assert.Equal("default", store.CurrentValue);
            store.CurrentValue = "saved";
            // Setting CurrentValue stores it at once: a new instance sees it without a save call.
            Assert.Equal("saved", new TFileStore<string>("value.xml", "default").CurrentValue);

            IsoStore.SaveToIsoStore("value.xml", Encoding.UTF8.GetBytes("<not xml"));
            store.Reload();
            // Unreadable content falls back to the default given to the constructor.
            Assert.Equal("default", store.CurrentValue);
            IsoStore.SaveToIsoStore("kept.txt", Encoding.UTF8.GetBytes("kept"));
            // Deleting removes only this store's file; kept.txt stays.
            store.DeleteLocalFile();
            Assert.False(IsoStore.FileExists("value.xml"));
            Assert.Equal("kept", IsoStore.ReadFile("kept.txt"));
            IsoStore.DeleteFile("kept.txt");
        }

        [Fact]
        public void TextBoxHandlerKeepsDigitsUpToTheMaximum()
        {
            TextBox box = new TextBox { Text = "a1b2-3c45" };
            // "a1b2-3c45" keeps its digits "12345", is cut to four as "1234", and the caret moves
            // to the end, position 4.
            TextBoxHandler.UpdateTextBoxRemoveNonDigits(box, 4);
            Assert.Equal("1234", box.Text);
            Assert.Equal(4, box.SelectionStart);
            Assert.Equal("", TextBoxHandler.RemoveNonDigits(null));
        }

        [Fact]
        public void MyStringConvertsWithDefaults()
        {
            // Text that fails to parse, and empty text, both give the default, 7.
            Assert.Equal(7, MyString.ConvertStringToInteger("x1", 7));
            Assert.Equal(7, MyString.ConvertStringToInteger("", 7));
            Assert.Equal(12L, MyString.ConvertStringToInteger64("12", 0));
            Assert.True(MyString.ConvertStringToBoolean("True", false));
            // "yes" does not parse, so the default true is returned.
            Assert.True(MyString.ConvertStringToBoolean("yes", true));

            List<int> list = new List<int>();
            // Empty items are skipped and the list is sorted; ListIntToString puts a comma after
            // every number, trailing one included.
            MyString.SplitStringIntToSortList("3,1,,2", list);
            Assert.Equal(new[] { 1, 2, 3 }, list);
            Assert.Equal("1,2,3,", MyString.ListIntToString(list));
        }

        [Fact]
        public void MyNetworkReadsThisMachinesInterfaces()
        {
            // Interfaces that are up and not loopback; availability needs the OS to report a
            // network and at least one of these, and a 3G connection means the first of them is
            // PPP.
            var up = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up
                            && n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback).ToList();
            Assert.Equal(System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && up.Count > 0, MyNetwork.IsNetworkAvailable());
            Assert.Equal(up.Count > 0 && up[0].NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ppp, MyNetwork.Is3GConnection());
        }

        [Fact]
        public void AboutIsBuiltFromItsXaml()
        {
            // A fresh page shows the text set in its XAML.
            About about = new About();
            TextBlock title = (TextBlock)about.FindName("ApplicationTitle");
            Assert.Equal("APPLICATION", title.Text);
            Assert.Equal("about", ((TextBlock)about.FindName("PageTitle")).Text);
            Assert.IsType<TextBlock>(about.FindName("textBlockLine3"));

            about.NavigationContext = new NavigationContext(new Dictionary<string, string> { { "AppName", "脑筋急转弯" }, { "Line1", "一" } });
            // Query values from the navigation context are applied on Loaded.
            about.RaiseLoaded();
            Assert.Equal("脑筋急转弯", title.Text);
            Assert.Equal("一", ((TextBlock)about.FindName("textBlockLine1")).Text);

            StringWriter output = new StringWriter();
            // The launched task reports itself on the console, so output is captured here.
            Console.SetOut(output);
            ListBox apps = (ListBox)about.FindName("listBoxApps");
            apps.ItemsSource = new[] { new AppLink { AppName = "A", Identifier = "id-1" } };
            // Tapping the first item opens the marketplace details for its identifier.
            apps.ItemElements[0].OnTap();
            Assert.Contains("MarketplaceDetailTask: ContentType=Applications, ContentIdentifier=id-1", output.ToString());
        }
    }
}
