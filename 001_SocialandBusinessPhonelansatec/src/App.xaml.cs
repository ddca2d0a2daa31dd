using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace 脑筋急转弯
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();

            // Apply the saved UI language before the first page
            LocalizedStrings.SetUILanguage();

            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }

        // Code to execute when the application is closing: save the settings that the check boxes changed
        private void Application_Exit(object sender, EventArgs e)
        {
            MySettings.Setting.GeneralSetting.SaveToFile();
        }
    }
}
