/*
 * Exposes one shared resource object for XAML string bindings and manages the UI language.
 * SetUILanguage applies the saved locale from the general settings to the current thread.
 * GetUILanguage maps the saved locale, or the OS culture when none is saved, to either "zh-cn" or
 * "zh-tw". ResetResources raises PropertyChanged for the resource property so bindings re-read
 * their strings after a language change.
 */
using System.ComponentModel;
using System.Threading; 
using System.Globalization;
using System.Linq.Expressions;
using System;

namespace 脑筋急转弯
{
    public class LocalizedStrings : INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every LocalizedStrings instance, including ones created from XAML, hands out
        /// the same resource object.
        /// </summary>
        private static AppResource localizedresources = new AppResource();

        public LocalizedStrings()                              // Bacause of designer, which try to create an instance of AppResources
        {
        }

        public AppResource Localizedresources
        {
            get { return localizedresources; }
        }

        public static void SetUILanguage()
        {
            // An empty or null saved locale leaves the thread's current cultures unchanged.
            var strLocale = MySettings.Setting.GeneralSetting.CurrentValue.UILocale;
            if (!string.IsNullOrEmpty(strLocale))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(strLocale);
                Thread.CurrentThread.CurrentCulture = new CultureInfo(strLocale);
            }
        }

        //Get current UI language of app
        public static string GetUILanguage()
        {
            //No setting will use OS's current UI culture
            if (string.IsNullOrEmpty(MySettings.Setting.GeneralSetting.CurrentValue.UILocale))
            {
                // Example: an OS culture of "zh-HK" lowercases to "zh-hk" and returns "zh-tw";
                // "en-US" falls to the default and returns "zh-cn".
                switch (Thread.CurrentThread.CurrentUICulture.Name.ToLowerInvariant())
                {
                    case "zh-hans":
                    case "zh-chs":
                    case "zh-cn":
                    case "zh-sg":
                        return "zh-cn"; // Simplified Chinese
                    case "zh-hant":
                    case "zh-cht":
                    case "zh-tw":
                    case "zh-hk":
                        return "zh-tw"; // Traditional Chinese
                    default:
                        return "zh-cn"; // Simplified Chinese
                }
            }

            // The saved locale is matched case-sensitively, and any value other than the two exact
            // codes falls through to "zh-cn".
            switch (MySettings.Setting.GeneralSetting.CurrentValue.UILocale)
            {
                case "zh-cn":
                    return "zh-cn"; // Simplified Chinese
                case "zh-tw":
                    return "zh-tw"; // Traditional Chinese
            }
            return "zh-cn"; // Simplified Chinese
        }

        // make all string bindings re-evaluate
        public void ResetResources()
        {
            // The lambda lets the property name "Localizedresources" be read from the expression
            // instead of being passed as a string.
            OnPropertyChanged(() => Localizedresources);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged<T>(Expression<Func<T>> selector)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(GetPropertyNameFromExpression(selector)));
        }

        public static String GetPropertyNameFromExpression<T>(Expression<Func<T>> property)
        {
            LambdaExpression lambda = property;
            MemberExpression memberExpression;
            // A UnaryExpression body appears when the property value is converted, for example
            // boxed to object, so the member access sits inside the conversion node.
            if (lambda.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else
                memberExpression = (MemberExpression)lambda.Body;

            return memberExpression.Member.Name;
        }

    }
}
