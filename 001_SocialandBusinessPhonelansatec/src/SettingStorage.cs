/*
 * Holds the app's settings and high-score list in one static SettingStorage reached through
 * MySettings.Setting. GeneralSetting keeps the user name, the UI locale and two linked checkbox
 * flags, and is persisted through a TFileStore under GeneralSetting.xml. High scores go through a
 * TListStore under HighScores.xml. AddToBestTimeList keeps at most ten scores sorted ascending, so
 * lower values rank higher, and saves the list whenever it changes.
 */
using System;
using System.Xml.Serialization;
using Utils;

namespace 脑筋急转弯
{
    public class MySettings
    {
        public static SettingStorage Setting = new SettingStorage();
    }

    public class GeneralSetting : System.ComponentModel.INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        // These are properties that are to be saved
        public string UserName { get; set; }

        private bool _IsCheckboxNoChoicesChecked = false;

        public bool IsCheckboxNoChoicesChecked
        {
            get { return _IsCheckboxNoChoicesChecked; }
            set
            {
                if (value != _IsCheckboxNoChoicesChecked)
                {
                    _IsCheckboxNoChoicesChecked = value;
                    OnPropertyChanged("IsCheckboxNoChoicesChecked");

                    // Clearing NoChoices also clears NoAnswer, so NoAnswer is never left set
                    // without NoChoices.
                    if (!_IsCheckboxNoChoicesChecked)
                        IsCheckboxNoAnswerChecked = false;
                }
            }
        }

        private bool _IsCheckboxNoAnswerChecked = false;

        public bool IsCheckboxNoAnswerChecked
        {
            get { return _IsCheckboxNoAnswerChecked; }
            set
            {
                if (value != _IsCheckboxNoAnswerChecked)
                {
                    _IsCheckboxNoAnswerChecked = value;
                    OnPropertyChanged("IsCheckboxNoAnswerChecked");

                    // Setting NoAnswer forces NoChoices on; the equality checks in both setters
                    // stop the two from calling each other endlessly.
                    if (_IsCheckboxNoAnswerChecked)
                        IsCheckboxNoChoicesChecked = true;
                }
            }
        }

        public string UILocale { get; set; }

        private void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null) 
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
        }

    }

    public class SettingStorage
    {
        public const string FileNameGeneralSetting = "GeneralSetting.xml";

        public MainPage MyMainPage;



        public string Keyword
        {
            get
            {
                // Returns an empty string until a MainPage has been assigned.
                if (MyMainPage != null)
                    return MyMainPage.TextBoxKeyword.Text;
                else
                    return "";
            }
        }

        public TFileStore<GeneralSetting> GeneralSetting = new TFileStore<GeneralSetting>(FileNameGeneralSetting, new GeneralSetting());

        public TListStore<OnlineScore> HighScoreList = new TListStore<OnlineScore>("HighScores.xml");

        public bool AddToBestTimeList(OnlineScore score)
        {
            bool isAdded = false;
            // Zero or negative scores are rejected and nothing is saved.
            if (Convert.ToInt32(score.Score) <= 0)
            {
                return isAdded;
            }

            if (HighScoreList.CurrentList.Count < 10)
            {
                HighScoreList.CurrentList.Add(score);
                // Sorting after each add keeps the list in ascending order via
                // OnlineScore.CompareTo, which the full-list check below relies on.
                HighScoreList.CurrentList.Sort();

                isAdded = true;
            }
            else if (Convert.ToInt32(HighScoreList.CurrentList[9].Score) > Convert.ToInt32(score.Score))
            {
                // Index 9 holds the largest kept score. Example: with it at 50, a score of 40
                // replaces it and the list is re-sorted, while a score of 50 or more is rejected.
                HighScoreList.CurrentList.RemoveAt(9);
                HighScoreList.CurrentList.Add(score);
                HighScoreList.CurrentList.Sort();

                isAdded = true;
            }

            // The file is written only when the list actually changed.
            if (isAdded)
                HighScoreList.SaveToFile();

            return isAdded;
        }
    }
}
