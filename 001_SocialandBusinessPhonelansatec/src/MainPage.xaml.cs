/*
 * Drives the main page of a Chinese riddle app. It loads the riddle file for the UI language into
 * one Problems set, which a practice control and a timed game control share. A one-second timer
 * runs a 20-question game that adds a 5-second penalty for each wrong answer. Finished times are
 * ranked in a local best list and, through a WCF score service, on an online leaderboard. A second
 * path reads the current practice riddle aloud: it splits the text into pieces, asks the
 * translator service for an audio URL per piece, and plays the URLs in order through myMedia.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using 脑筋急转弯.XWcfSvc;
using 脑筋急转弯.BingTranslator;
using static 脑筋急转弯.MySettings;
using Microsoft.Phone.Tasks;
using System.IO;
using System.Windows.Threading;
using Utils;
using System.Windows.Resources;
using System.Text;

namespace 脑筋急转弯
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Game name and category sent with every score-service call, so score checks, uploads and
        /// leaderboard queries all address the same board.
        /// </summary>
        private const string WCFGameName = "NaoJin";
        private const string WCFGameCategory = "Default";
        /// <summary>
        /// Display names shown in the language list; SelectNodeWithLanugage matches list entries
        /// against these exact strings.
        /// </summary>
        private const string LangZhCN = "中文简体";
        private const string LangZhTW = "中文繁體";
        /// <summary>
        /// Static brushes shared across page instances; SwapBackGround paints the active score tab
        /// blue and the other two transparent.
        /// </summary>
        private static SolidColorBrush BackgroundBrushFocus = new SolidColorBrush(Colors.Blue);
        private static SolidColorBrush BackgroundBrushNoFocus = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// Holds the parsed riddles; InitializeProblems refills it and hands the same instance to
        /// both question controls.
        /// </summary>
        private Problems m_problems = new Problems();
        /// <summary>
        /// Correct answers in the current game; the game ends when it reaches 20, and StopGame
        /// resets it to 0.
        /// </summary>
        private int m_questionGameCount = 0;
        /// <summary>
        /// Created on the first StartTimer and reused afterwards; StopTimer only pauses it, and it
        /// is disposed only when the page unloads.
        /// </summary>
        Timer m_t = null;
        /// <summary>
        /// Elapsed game seconds, raised by the timer callback and by wrong-answer penalties; those
        /// paths change it only under instanceSyncRoot.
        /// </summary>
        int m_timerSeconds = 0;
        /// <summary>
        /// Holds the last finished game's time as a seconds string plus its date; the submit path
        /// reads it back as the score to upload.
        /// </summary>
        OnlineScore OverallTotalTime = new OnlineScore();

        /// <summary>
        /// Lock object shared by the timer callback, the UI refresh, the penalty and timer
        /// start/stop, so a thread-pool tick and a UI-thread update do not interleave on
        /// m_timerSeconds or m_t.
        /// </summary>
        private object instanceSyncRoot = new object();

        List<NewInfo> m_languages = new List<NewInfo>();
        /// <summary>
        /// Entry whose Selected flag is currently set, kept so the next selection can clear it.
        /// </summary>
        NewInfo m_lastSelectedNote = null;

        /// <summary>
        /// When true, finishing playback of one riddle moves to the next practice question and
        /// speaks it.
        /// </summary>
        bool m_keepTellingJokes = false;
        /// <summary>
        /// m_currentSpeaks holds the text pieces of the riddle being read and m_currentSpeakUrls
        /// the audio URLs returned for them; the two indices mark the next piece to request and the
        /// next URL to play, so requests run one step ahead of playback.
        /// </summary>
        int m_currentSpeaksInd = 0;
        int m_currentSpeakUrlsInd = 0;
        List<string> m_currentSpeaks = new List<string>();
        List<string> m_currentSpeakUrls = new List<string>();

        // Translator Text App ID 
        private string m_languageCode = "en"; 
        private string AppId = "YOUR_TRANSLATOR_APP_ID";
        /// <summary>
        /// Characters stripped from the end of the final text piece in ParseCurrentJoke so it isn't
        /// spoken with trailing punctuation, quotes or line breaks.
        /// </summary>
        char[] trimChar = new char[] { '.', '。', ',', '，', '?', '？', '!', '！', '\"', '“', '”', '\r', '\n' };

        // Constructor
        public MainPage()
        {
            InitializeComponent();
            // Binds the page to the current general settings object for the XAML bindings.
            DataContext = Setting.GeneralSetting.CurrentValue;

            Loaded += new RoutedEventHandler(MainPage_Loaded);

            // Fills the local best-time list and the language list before the page is shown;
            // LoadLanguage also marks the entry for the current UI language.
            LoadMyHighScores();
            LoadLanguage();

            // Publishes this page through the shared Setting so code outside the page can reach
            // it, for example StopMedia and SetSpeakControlsState.
            Setting.MyMainPage = this;
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for a page, so each handler is removed before being
            // added; without the removal a second Loaded would attach a duplicate and one answer
            // would run its handler twice.
            InitializeProblems();
            QuestionPracticeControl.OnSucceedAnswer -= new QuestionControl.VoidFunctionNoParam(OnSuccessAnswerPracticeQuestion);
            QuestionPracticeControl.OnSucceedAnswer += new QuestionControl.VoidFunctionNoParam(OnSuccessAnswerPracticeQuestion);
            QuestionPracticeControl.DisplayNextQuestion();
            QuestionPracticeControl.TakeOption = true;
            QuestionPracticeControl.UseKeyword = true;

            QuestionGameControl.OnSucceedAnswer -= new QuestionControl.VoidFunctionNoParam(OnSuccessAnswerGameQuestion);
            QuestionGameControl.OnSucceedAnswer += new QuestionControl.VoidFunctionNoParam(OnSuccessAnswerGameQuestion);
            QuestionGameControl.OnWrongAnswer -= new QuestionControl.VoidFunctionNoParam(OnWrongAnswerGameQuestion);
            QuestionGameControl.OnWrongAnswer += new QuestionControl.VoidFunctionNoParam(OnWrongAnswerGameQuestion);
            // Game questions are numbered through GetGamePrefix, so the first one shows with "1:
            // ".
            QuestionGameControl.DisplayNextQuestion(GetGamePrefix());
        }

        /// Try Chinese First
        private void InitializeProblems()
        {
            // Picks the simplified or traditional riddle file from the UI language; any other
            // language falls back to the simplified file.
            string jokes = "";

            switch (LocalizedStrings.GetUILanguage())
            {
                case "zh-cn":
                    jokes = "3600Jianti.txt";
                    break;
                case "zh-tw":
                    jokes = "3600Fanti.txt";
                    break;
                default:
                    jokes = "3600Jianti.txt";
                    break;
            }
            Uri jokeUri = new Uri(jokes, UriKind.Relative);
            // The resource is read as UTF-16 (Encoding.Unicode) in one pass, and the using block
            // disposes the reader before parsing starts.
            StreamReader sr = new StreamReader(Application.GetResourceStream(jokeUri).Stream, Encoding.Unicode);
            string jokeStrings;
            using (sr)
            {
                jokeStrings = sr.ReadToEnd();
            }
            m_problems.Initialize(jokeStrings);

            // Both controls share the one Problems instance, so a language change that reaches
            // this method swaps the riddles for practice and game together.
            QuestionPracticeControl.MyProblems = m_problems;
            QuestionGameControl.MyProblems = m_problems;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pauses and then releases the timer; because m_t is set to null, a later StartTimer
            // creates a fresh one.
            StopTimer();
            if (m_t != null)
            {
                m_t.Dispose();
                m_t = null;
            }
        }

        /// <summary>
        /// A correct practice answer immediately shows another riddle, and the title goes back to a
        /// left margin of 0 (a game start shifts it to 200).
        /// </summary>
        void OnSuccessAnswerPracticeQuestion()
        {
            QuestionPracticeControl.DisplayNextQuestion(String.Empty);

            PanelTitle.Margin = new Thickness(0, 80, 0, 0);
        }

        /// <summary>
        /// Counts correct game answers. The 20th ends the game, records the elapsed seconds with
        /// today's date and checks them against the local and online best lists. Any earlier answer
        /// just shows the next numbered question.
        /// </summary>
        void OnSuccessAnswerGameQuestion()
        {
            m_questionGameCount++;
            if (m_questionGameCount == 20)
            {
                // Stopping first halts the timer before m_timerSeconds is read as the final time.
                // Example: 95 ticked seconds plus three wrong answers give 110, shown as 1:50.
                StopGame();
                OverallTotalTime.Score = m_timerSeconds.ToString();
                OverallTotalTime.Date = string.Format("{0:yyyy-MM-dd}", DateTime.Now.Date);
                // A separate OnlineScore with the same values goes into the best-time list, so the
                // later write of "200" into OverallTotalTime.Score does not touch that object.
                OnlineScore score = new OnlineScore() { Score = OverallTotalTime.Score, Date = OverallTotalTime.Date };
                if (Setting.AddToBestTimeList(score))
                {
                    textBlockTimer.Text = GetShortTimerSpanString(score) + AppResource.NewHighScore;
                    LoadMyHighScores();
                    StoryboardHighScore.Begin();
                }

                // if best of the day, automatic overwritten
                if (MyNetwork.IsNetworkAvailable())
                {
                    // Runs only when a network is reported. The service answers whether this time
                    // qualifies for the online board. A true result shows the all-time message and
                    // opens the name panel, prefilled with the saved user name, and keeps Start
                    // disabled until submit or cancel. Errors in the reply and exceptions from
                    // starting the call are both ignored, leaving only the local result.
                    Service1Client service = new Service1Client();
                    service.CheckNewScoreCompleted += (object s, CheckNewScoreCompletedEventArgs e1) =>
                        {
                            if (e1.Error != null)
                            {
                                return;
                            }

                            if (e1.Result == true)
                            {
                                textBlockTimer.Text = GetShortTimerSpanString(OverallTotalTime) + AppResource.NewAllTimeHighScore;
                                StoryboardHighLeaderBoard.Begin();
                                if (string.IsNullOrEmpty(Setting.GeneralSetting.CurrentValue.UserName) == false)
                                {
                                    TextboxUserName.Text = Setting.GeneralSetting.CurrentValue.UserName;
                                }
                                SaveOnlinePanel.Visibility = Visibility.Visible;
                                ButtonStartGame.IsEnabled = false;
                            }
                        };

                    try
                    {
                        service.CheckNewScoreAsync(WCFGameName, WCFGameCategory, m_timerSeconds);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                QuestionGameControl.DisplayNextQuestion(GetGamePrefix());
            }
        }

        void OnWrongAnswerGameQuestion()
        {
            // Each wrong answer adds a 5-second penalty under the same lock the timer tick uses.
            lock (instanceSyncRoot)
            {
                m_timerSeconds += 5;
            }
        }

        private void ButtonStartGame_Click(object sender, RoutedEventArgs e)
        {
            // Shifts the title right for the game, numbers the first question via GetGamePrefix,
            // and restarts the clock from 0; the first tick comes a second later.
            PanelTitle.Margin = new Thickness(200, 80, 0, 0);
            QuestionGameControl.DisplayNextQuestion(GetGamePrefix());
            QuestionGameControl.Visibility = Visibility.Visible;
            ButtonStopGame.Visibility = Visibility.Visible;
            ButtonStartGame.Visibility = Visibility.Collapsed;
            m_timerSeconds = 0;
            textBlockTimer.Text = GetShortTimerSpanString(m_timerSeconds);
            StartTimer();
        }

        private void ButtonStopGame_Click(object sender, RoutedEventArgs e)
        {
            StopGame();
        }

        /// <summary>
        /// Hides the game, resets the answer count and pauses the timer. m_timerSeconds is left as
        /// it is, so the finished time can still be read; the next start zeroes it.
        /// </summary>
        void StopGame()
        {
            QuestionGameControl.Visibility = Visibility.Collapsed;
            ButtonStopGame.Visibility = Visibility.Collapsed;
            ButtonStartGame.Visibility = Visibility.Visible;
            StopTimer();
            m_questionGameCount = 0;
        }

        /// <summary>
        /// A paused timer is reused by rescheduling it for a first tick after 1000 ms and then
        /// every 1000 ms; only the first call creates one.
        /// </summary>
        void StartTimer()
        {
            lock (instanceSyncRoot)
            {
                if (m_t != null)
                {
                    m_t.Change(1000, 1000);
                    return;
                }

                m_t = new Timer(MyTimerCallback, null, 1000, 1000);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the label update is posted to the UI thread through the
        /// Dispatcher rather than done here.
        /// </summary>
        private void MyTimerCallback(object state)
        {
            lock (instanceSyncRoot)
            {
                m_timerSeconds++;
                Dispatcher.BeginInvoke(UpdateUI);
            }
        }

        /// <summary>
        /// Runs on the UI thread; the lock keeps it from reading the count while a tick or penalty
        /// is changing it.
        /// </summary>
        void UpdateUI()
        {
            lock (instanceSyncRoot)
            {
                textBlockTimer.Text = GetShortTimerSpanString(m_timerSeconds);
            }
        }

        void StopTimer()
        {
            lock (instanceSyncRoot)
            {
                if (m_t != null)
                {
                    // Timeout.Infinite as the due time suspends ticks without disposing the timer,
                    // so StartTimer can resume the same one.
                    m_t.Change(Timeout.Infinite, 1000);
                }
            }
        }

        /// <summary>
        /// Shows the local list tab and builds rows from the saved best times. Each time is stored
        /// as a seconds string and turned into m:ss, with a rank counted from 1 in list order; for
        /// example "75" in first position becomes rank 1, 1:15.
        /// </summary>
        void LoadMyHighScores()
        {
            listBoxMyHighScore.Visibility = Visibility.Visible;
            listBoxOnlineHighScore.Visibility = Visibility.Collapsed;
            listBoxOnline7DaysHighScore.Visibility = Visibility.Collapsed;
            SwapBackGround(ButtonMyBestTime, ButtonLeaderBoard, Button7DaysLeaderBoard);

            progressBarLoading.Visibility = Visibility.Collapsed;
            List<OnlineScore> scores = new List<OnlineScore>();

            int index = 1;
            for (int i = 0; i < Setting.HighScoreList.CurrentList.Count; i++)
            {
                TimeSpan ts = TimeSpan.FromSeconds(Convert.ToInt32(Setting.HighScoreList.CurrentList[i].Score));
                scores.Add(new OnlineScore { Rank = index++, Date = Setting.HighScoreList.CurrentList[i].Date, Score = string.Format("{0}:{1:00}", ts.Minutes, ts.Seconds) });
            }

            // Clearing the source first makes the list rebind to the new rows.
            listBoxMyHighScore.ItemsSource = null;
            listBoxMyHighScore.ItemsSource = scores;
        }

        /// <summary>
        /// Switches to the all-time tab with the loading bar on, then asks the service for the top
        /// ten overall. The reply handler hides the bar, ignores errors and binds the parsed rows;
        /// only a failure to start the call shows the server-error message.
        /// </summary>
        void LoadLeadBoardHighScores()
        {
            progressBarLoading.Visibility = Visibility.Visible;
            listBoxMyHighScore.Visibility = Visibility.Collapsed;
            listBoxOnline7DaysHighScore.Visibility = Visibility.Collapsed;
            listBoxOnlineHighScore.Visibility = Visibility.Visible;
            SwapBackGround(ButtonLeaderBoard, ButtonMyBestTime, Button7DaysLeaderBoard);

            Service1Client service = new Service1Client();
            service.GetBest10BestTimeOverallCompleted += (object s, GetBest10BestTimeOverallCompletedEventArgs e) =>
            {
                progressBarLoading.Visibility = Visibility.Collapsed;
                if (e.Error != null)
                {
                    return;
                }

                if (e.Result != null)
                {
                    List<OnlineScore> scores;
                    ParseScoreResults(e.Result, out scores);
                    listBoxOnlineHighScore.ItemsSource = null;
                    listBoxOnlineHighScore.ItemsSource = scores;
                }
            };

            try
            {
                service.GetBest10BestTimeOverallAsync(WCFGameName, WCFGameCategory);
            }
            catch
            {
                MessageBox.Show(AppResource.MsgServerError);
            }
        }

        /// <summary>
        /// Same flow as LoadLeadBoardHighScores, but for the last-week board and its own list box.
        /// </summary>
        void Load7DaysLeadBoardHighScores()
        {
            progressBarLoading.Visibility = Visibility.Visible;
            listBoxMyHighScore.Visibility = Visibility.Collapsed;
            listBoxOnlineHighScore.Visibility = Visibility.Collapsed;
            listBoxOnline7DaysHighScore.Visibility = Visibility.Visible;
            SwapBackGround(Button7DaysLeaderBoard, ButtonLeaderBoard, ButtonMyBestTime);

            Service1Client service = new Service1Client();
            service.GetBest10BestTimeOverallLastWeekCompleted += (object s, GetBest10BestTimeOverallLastWeekCompletedEventArgs e) =>
            {
                progressBarLoading.Visibility = Visibility.Collapsed;
                if (e.Error != null)
                {
                    return;
                }

                if (e.Result != null)
                {
                    List<OnlineScore> scores;
                    ParseScoreResults(e.Result, out scores);
                    listBoxOnline7DaysHighScore.ItemsSource = null;
                    listBoxOnline7DaysHighScore.ItemsSource = scores;
                }
            };

            try
            {
                service.GetBest10BestTimeOverallLastWeekAsync(WCFGameName, WCFGameCategory);
            }
            catch
            {
                MessageBox.Show(AppResource.MsgServerError);
            }
        }

        /// <summary>
        /// Converts service results into display rows in the order received: rank from 1, date as
        /// yyyy-MM-dd, user name, and seconds as m:ss.
        /// </summary>
        static private void ParseScoreResults(ObservableCollection<TimeScore> result, out List<OnlineScore> scores)
        {
            scores = new List<OnlineScore>();

            int index = 1;
            foreach (TimeScore ts in result)
            {
                TimeSpan t1 = TimeSpan.FromSeconds(ts.ScoreSeconds);
                scores.Add(new OnlineScore { Rank = index++, Date = string.Format("{0:yyyy-MM-dd}", ts.DatePlayed), User = ts.UserName, Score = string.Format("{0}:{1:00}", t1.Minutes, t1.Seconds) });
            }
        }

        private void ButtonLeaderBoard_Click(object sender, RoutedEventArgs e)
        {
            // When no network is reported, the message appears and the load below still runs in
            // both cases.
            if (MyNetwork.IsNetworkAvailable() == false)
            {
                MessageBox.Show(AppResource.MessageNoNetwork);
            }

            LoadLeadBoardHighScores();
        }

        private void Button7DaysLeaderBoard_Click(object sender, RoutedEventArgs e)
        {
            if (MyNetwork.IsNetworkAvailable() == false)
            {
                MessageBox.Show(AppResource.MessageNoNetwork);
            }

            Load7DaysLeadBoardHighScores();
        }

        /// <summary>
        /// The first button gets the focus brush and the other two the transparent brush; callers
        /// pass the tab being opened first.
        /// </summary>
        private void SwapBackGround(Button buttonWithFocus, Button buttonNoFocus, Button buttonNoFocus2)
        {
            buttonWithFocus.Background = BackgroundBrushFocus;
            buttonNoFocus.Background = BackgroundBrushNoFocus;
            buttonNoFocus2.Background = BackgroundBrushNoFocus;
        }

        private void ButtonMyBestTime_Click(object sender, RoutedEventArgs e)
        {
            LoadMyHighScores();
        }

        /// <summary>
        /// Uploads the finished time under the entered name, which must be non-empty, is cut to 15
        /// characters and is stored in settings for the next prompt. The panel closes and Start is
        /// re-enabled right away, without waiting for the reply. A successful reply reloads the
        /// all-time board; otherwise a failure message is shown.
        /// </summary>
        private void buttonSubmitOnline_Click(object sender, RoutedEventArgs e)
        {
            string userName = TextboxUserName.Text;
            if (string.IsNullOrEmpty(userName))
            {
                MessageBox.Show(AppResource.MsgEmptyUser);
                return;
            }

            // If user name is too long, cut it off
            if (userName.Length > 15)
            {
                userName = userName.Substring(0, 15);
            }

            // Save in memory for later use
            Setting.GeneralSetting.CurrentValue.UserName = userName;
            Setting.GeneralSetting.SaveToFile();

            // Call webservice
            Service1Client service = new Service1Client();
            // Reads the score back from OverallTotalTime, so this must run before "200" is written
            // into it at the end of the method.
            TimeScore score = new TimeScore()
            {
                AppID = WCFGameName,
                Category = WCFGameCategory,
                DatePlayed = DateTime.Now,
                ScoreSeconds = Convert.ToInt32(OverallTotalTime.Score),
                UserName = userName
            };
            service.CheckNewScoreAddIfBestCompleted += (object s, CheckNewScoreAddIfBestCompletedEventArgs e1) =>
            {
                if (e1.Error != null)
                {
                    MessageBox.Show(AppResource.MsgNetworkErrorForDataUpload);
                    return;
                }

                if (e1.Result == true)
                {
                    LoadLeadBoardHighScores();
                }
                else
                {
                    MessageBox.Show(AppResource.MsgDataUploadFail);
                }
            };

            try
            {
                service.CheckNewScoreAddIfBestAsync(score);
            }
            catch
            {
                MessageBox.Show(AppResource.MsgNetworkErrorForDataUpload);
            }

            SaveOnlinePanel.Visibility = Visibility.Collapsed;
            ButtonStartGame.IsEnabled = true;
            OverallTotalTime.Score = "200"; // this is to indicate that this score has been uploaded, anything other than 200 is ok
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            SaveOnlinePanel.Visibility = Visibility.Collapsed;
            ButtonStartGame.IsEnabled = true;
            OverallTotalTime.Score = "200"; // this is to indicate that this score has been uploaded
        }

        /// <summary>
        /// Offers the two Chinese variants, each pairing a display name with a locale code, and
        /// marks the one for the current UI language, falling back to simplified.
        /// </summary>
        private void LoadLanguage()
        {
            m_languages.Add(new NewInfo { Content = LangZhCN, Link = "zh-cn" });
            m_languages.Add(new NewInfo { Content = LangZhTW, Link = "zh-tw" });
            listBoxLanguage.ItemsSource = null;
            listBoxLanguage.ItemsSource = m_languages;

            switch (LocalizedStrings.GetUILanguage())
            {
                case "zh-cn":
                    SelectNodeWithLanugage(LangZhCN);
                    break;
                case "zh-tw":
                    SelectNodeWithLanugage(LangZhTW);
                    break;
                default:
                    SelectNodeWithLanugage(LangZhCN);
                    break;
            }
        }

        /// <summary>
        /// Sets Selected on the first entry whose display name equals the argument and remembers
        /// it; an unknown name leaves nothing marked.
        /// </summary>
        void SelectNodeWithLanugage(string language)
        {
            foreach (NewInfo ni in m_languages)
            {
                if (ni.Content == language)
                {
                    m_lastSelectedNote = ni;
                    ni.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the previous mark first. If something is selected, it saves that locale, stops
        /// any running game, switches the UI language and resources, and reloads the riddle file so
        /// both question controls use the new script. A null selection returns right after the old
        /// mark is cleared.
        /// </summary>
        private void listBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_lastSelectedNote != null)
            {
                m_lastSelectedNote.Selected = false;
            }

            m_lastSelectedNote = (NewInfo)listBoxLanguage.SelectedItem;
            if (m_lastSelectedNote == null)
            {
                return;
            }

            m_lastSelectedNote.Selected = true;
            Setting.GeneralSetting.CurrentValue.UILocale = m_lastSelectedNote.Link;
            Setting.GeneralSetting.SaveToFile();

            StopGame();
            LocalizedStrings.SetUILanguage();
            ((LocalizedStrings)Application.Current.Resources["LocalizedStrings"]).ResetResources();

            InitializeProblems();
            QuestionPracticeControl.DisplayNextQuestion();
        }

        /// <summary>
        /// Number shown before a game question, one past the correct answers so far: after 4
        /// correct answers it returns "5: ".
        /// </summary>
        private string GetGamePrefix()
        {
            return string.Format("{0}: ", (m_questionGameCount + 1));
        }

        /// <summary>
        /// Starts a game one answer from the end. With the count at 19, the next correct answer is
        /// the 20th and runs the finish path. The clock starts at 180 seconds.
        /// </summary>
        private void ButtonStartDebug_Click(object sender, RoutedEventArgs e)
        {
            m_questionGameCount = 19;
            QuestionGameControl.FindAQuestion("test", 638);

            QuestionGameControl.Visibility = Visibility.Visible;
            ButtonStopGame.Visibility = Visibility.Visible;
            ButtonStartGame.Visibility = Visibility.Collapsed;
            m_timerSeconds = 180;
            textBlockTimer.Text = GetShortTimerSpanString(m_timerSeconds);
            StartTimer();
        }

        /// <summary>
        /// Only the Minutes and Seconds parts of the span are printed, so 125 seconds shows as 2:05
        /// and 3700 seconds shows as 1:40.
        /// </summary>
        private string GetShortTimerSpanString(int seconds)
        {
            TimeSpan ts = TimeSpan.FromSeconds(seconds);
            return string.Format("{0}:{1:00}", ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// Same format for a score whose seconds are kept as a string; a non-numeric string makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private string GetShortTimerSpanString(OnlineScore score)
        {
            TimeSpan ts = TimeSpan.FromSeconds(Convert.ToInt32(score.Score));
            return string.Format("{0}:{1:00}", ts.Minutes, ts.Seconds);
        }

        public void StopMedia()
        {
            myMedia.Stop();
        }

        private void ButtonSpeak_Click(object sender, RoutedEventArgs e)
        {
            Speak();
        }

        /// <summary>
        /// Toggles continuous reading. Turning it off moves the play index past the last URL, so
        /// SpeakUrlNext finds nothing left, and stops the current audio.
        /// </summary>
        private void ButtonAutoSpeakNext_Click(object sender, RoutedEventArgs e)
        {
            m_keepTellingJokes = !m_keepTellingJokes;
            if (m_keepTellingJokes)
            {
                ButtonAutoSpeakNext.Content = AppResource.StopAutoSpeakNext;
                Speak();
            }
            else
            {
                ButtonAutoSpeakNext.Content = AppResource.AutoSpeakNext;
                m_currentSpeakUrlsInd = m_currentSpeakUrls.Count();
                myMedia.Stop();
            }
        }

        /// <summary>
        /// Splits the current practice question into pieces for speech. Once a piece passes 100
        /// characters, it is cut at the next punctuation mark; for example, if the first mark after
        /// that is at index 120, the first piece is characters 0 to 119. The remainder is trimmed
        /// with trimChar and kept if non-empty. The answer, prefixed by AnswerIs, is always the
        /// last piece.
        /// </summary>
        private void ParseCurrentJoke()
        {
            Problem p = QuestionPracticeControl.CurrentQuestion;
            int count = p.Question.Count();
            int startingInd = 0;
            int length = 0;
            for (int i = 0; i < count; i++, length++)
            {
                if (length > 100)
                {
                    switch (p.Question[i])
                    {
                        case '.':
                        case '。':
                        case ',':
                        case '，':
                        case '?':
                        case '？':
                        case '!':
                        case '！':
                            m_currentSpeaks.Add(p.Question.Substring(startingInd, length));
                            length = 0;
                            startingInd = i + 1;
                            break;
                    }
                }
            }

            if (startingInd < count)
            {
                string str = p.Question.Substring(startingInd);
                str = str.TrimEnd(trimChar);
                if (str.Length > 0)
                {
                    m_currentSpeaks.Add(str);
                }
            }
            m_currentSpeaks.Add(AppResource.AnswerIs + p.Answer);
        }

        /// <summary>
        /// Resets both lists and indices, rebuilds the pieces and maps the UI language to the
        /// translator code (zh-chs, zh-cht, or en otherwise). It then requests audio for the first
        /// piece.
        /// </summary>
        private void Speak()
        {
            m_currentSpeaks.Clear();
            m_currentSpeakUrls.Clear();
            ParseCurrentJoke();
            m_currentSpeaksInd = 0;
            m_currentSpeakUrlsInd = 0;

            switch (LocalizedStrings.GetUILanguage())
            {
                case "zh-cn":
                    m_languageCode = "zh-chs";
                    break;
                case "zh-tw":
                    m_languageCode = "zh-cht";
                    break;
                default:
                    m_languageCode = "en";
                    break;
            }

            GetSpeakUrlNext();
        }

        /// <summary>
        /// Requests an audio URL for the next unrequested piece through a fresh client; does
        /// nothing once all pieces have been requested.
        /// </summary>
        private void GetSpeakUrlNext()
        {
            if (m_currentSpeaksInd < m_currentSpeaks.Count())
            {
                LanguageServiceClient translator = new LanguageServiceClient();
                translator.SpeakCompleted += new EventHandler<SpeakCompletedEventArgs>(translator_GetSpeakUrlNextCompleted);
                translator.SpeakAsync(AppId, m_currentSpeaks[m_currentSpeaksInd++], m_languageCode, "audio/wav", "");
            }
        }

        /// <summary>
        /// Appends the returned URL. Playback starts here only for the very first URL; later ones
        /// are picked up by SpeakUrlNext as each clip ends. An error ends the chain, since no
        /// further request is made.
        /// </summary>
        void translator_GetSpeakUrlNextCompleted(object sender, SpeakCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }

            m_currentSpeakUrls.Add(e.Result);

            if (m_currentSpeakUrlsInd == 0)
            {
                SpeakUrlNext();
            }
        }

        /// <summary>
        /// Plays the next available URL and asks for the following piece's URL while it plays. When
        /// no URL is left and continuous reading is on, it moves to the next practice riddle and
        /// starts over.
        /// </summary>
        void SpeakUrlNext()
        {
            if (m_currentSpeakUrlsInd < m_currentSpeakUrls.Count())
            {
                StopMedia();
                myMedia.Source = new Uri(m_currentSpeakUrls[m_currentSpeakUrlsInd++], UriKind.Absolute);
                myMedia.Play();
                GetSpeakUrlNext();
            }
            else
            {
                if (m_keepTellingJokes)
                {
                    QuestionPracticeControl.DisplayNextQuestion();
                    Speak();
                }
            }
        }

        /// <summary>
        /// Both the end and the failure of a clip advance to the next one, so a bad clip does not
        /// halt reading.
        /// </summary>
        private void myMedia_MediaEnded(object sender, RoutedEventArgs e)
        {
            SpeakUrlNext();
        }

        private void myMedia_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            SpeakUrlNext();
        }

        /// <summary>
        /// Enables or disables both speech buttons together.
        /// </summary>
        internal void SetSpeakControlsState(bool state)
        {
            ButtonAutoSpeakNext.IsEnabled = state;
            ButtonSpeak.IsEnabled = state;
        }

        /// <summary>
        /// Toggles the share options panel.
        /// </summary>
        private void ButtonShare_Click(object sender, RoutedEventArgs e)
        {
            if (GridShare.Visibility == Visibility.Collapsed)
            {
                GridShare.Visibility = Visibility.Visible;
            }
            else
            {
                GridShare.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Toggles the search panel.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            if (PanelSearch.Visibility == Visibility.Collapsed)
            {
                PanelSearch.Visibility = Visibility.Visible;
            }
            else
            {
                PanelSearch.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each share path closes the share panel and sends the current practice question text,
        /// without its answer, plus the share signature from resources.
        /// </summary>
        private void ButtonEmail_Click(object sender, RoutedEventArgs e)
        {
            GridShare.Visibility = Visibility.Collapsed;
            EmailComposeTask emailComposeTask = new EmailComposeTask();

            emailComposeTask.Subject = "Joke Time";
            emailComposeTask.Body = string.Format("{0}\r\n\r\n{1}", QuestionPracticeControl.CurrentQuestion.Question, AppResource.ShareSignature);
            emailComposeTask.Show();
        }

        private void ButtonSMS_Click(object sender, RoutedEventArgs e)
        {
            GridShare.Visibility = Visibility.Collapsed;
            SmsComposeTask smsComposeTask = new SmsComposeTask();

            smsComposeTask.Body = string.Format("{0}\r\n\r\n{1}", QuestionPracticeControl.CurrentQuestion.Question, AppResource.ShareSignature);
            smsComposeTask.Show();
        }

        private void ButtonSocial_Click(object sender, RoutedEventArgs e)
        {
            GridShare.Visibility = Visibility.Collapsed;
            ShareStatusTask shareStatusTask = new ShareStatusTask();

            shareStatusTask.Status = string.Format("{0}\r\n\r\n{1}", QuestionPracticeControl.CurrentQuestion.Question, AppResource.ShareSignature);
            shareStatusTask.Show();
        }
    }
}
