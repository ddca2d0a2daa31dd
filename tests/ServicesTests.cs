/*
 * Starts the Services.dll server as a child process for each test and checks the leaderboard
 * through the app's generated Service1Client, then the app's online features (record submission,
 * speech, the About app list) through Phone instances that reach the same server on port 52380.
 * The Services constructor returns once an HTTP request to the server succeeds, and the server's
 * output is gathered in Log for assertions. Call turns the client's event-based asynchronous calls
 * into blocking ones by completing a TaskCompletionSource from the Completed handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using 脑筋急转弯.XWcfSvc;

namespace Tests
{
    // The app's servers' stand-ins (stubs/Services), started anew for each test: scores are kept in memory.
    internal sealed class Services : IDisposable
    {
        private readonly Process m_process;
        /// <summary>
        /// Written from the output reader's thread, under a lock on itself.
        /// </summary>
        public readonly StringWriter Log = new StringWriter();

        public Services()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Services.dll")) { RedirectStandardOutput = true };
            m_process = Process.Start(start);
            m_process.OutputDataReceived += (s, e) => { lock (Log) Log.WriteLine(e.Data); };
            m_process.BeginOutputReadLine();
            using (HttpClient http = new HttpClient())
            {
                // Polls up to 100 times, 100 ms apart, about 10 seconds; ContinueWith turns a
                // refused connection into false instead of an exception, and any HTTP response
                // counts as ready.
                for (int i = 0; i < 100 && !Task.Run(() => http.GetAsync("http://localhost:52380/data/allApps.xml")).ContinueWith(t => !t.IsFaulted).Result; i++)
                    Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            // Waiting for exit makes sure the server is gone before the next test starts its own
            // on the same port.
            m_process.Kill();
            m_process.WaitForExit();
        }

        // the leaderboard through the app's own service client
        public static T Call<T>(Action<Service1Client, TaskCompletionSource<T>> call)
        {
            // Blocks on Task.Result until the callback passed in completes done; a fault set there
            // surfaces as an AggregateException.
            TaskCompletionSource<T> done = new TaskCompletionSource<T>();
            // A new client for each call, bound with basic HTTP to Service1.svc.
            call(new Service1Client(new BasicHttpBinding(), new EndpointAddress("http://localhost:52380/Service1.svc")), done);
            return done.Task.Result;
        }

        public static bool Add(string appID, int seconds, DateTime played)
        {
            return Call<bool>((c, done) =>
            {
                c.CheckNewScoreAddIfBestCompleted += (s, e) => { if (e.Error != null) done.SetException(e.Error); else done.SetResult(e.Result); };
                // The user name encodes the seconds, so 15 seconds is stored as "u15" and can be
                // found later.
                c.CheckNewScoreAddIfBestAsync(new TimeScore { AppID = appID, Category = "Default", DatePlayed = played, ScoreSeconds = seconds, UserName = "u" + seconds });
            });
        }
    }

    public class ServicesTests
    {
        [Fact]
        public void TheLeaderboardKeepsTheTenLowestTimesAscending()
        {
            using (new Services())
            {
                foreach (int seconds in new[] { 50, 20, 90, 10, 80, 30, 70, 40, 60, 100 })
                    Assert.True(Services.Add("Rules", seconds, DateTime.Now));
                // With ten times held, another 100 ties the worst and is refused.
                Assert.False(Services.Add("Rules", 100, DateTime.Now));
                // 15 enters the overall board, but is dated eight days back, outside the last
                // week.
                Assert.True(Services.Add("Rules", 15, DateTime.Now.AddDays(-8)));
                Assert.True(Services.Call<bool>((c, done) =>
                {
                    c.CheckNewScoreCompleted += (s, e) => done.SetResult(e.Result);
                    // The board's tenth time is now 90, so 89 would still qualify.
                    c.CheckNewScoreAsync("Rules", "Default", 89);
                }));

                ObservableCollection<TimeScore> all = Services.Call<ObservableCollection<TimeScore>>((c, done) =>
                {
                    c.GetBest10BestTimeOverallCompleted += (s, e) => done.SetResult(e.Result);
                    c.GetBest10BestTimeOverallAsync("Rules", "Default");
                });
                // 100 has been pushed out by 15, which sits second with its encoded name.
                Assert.Equal(new[] { 10, 15, 20, 30, 40, 50, 60, 70, 80, 90 }, all.Select(t => t.ScoreSeconds));
                Assert.Equal("u15", all[1].UserName);
                ObservableCollection<TimeScore> week = Services.Call<ObservableCollection<TimeScore>>((c, done) =>
                {
                    c.GetBest10BestTimeOverallLastWeekCompleted += (s, e) => done.SetResult(e.Result);
                    c.GetBest10BestTimeOverallLastWeekAsync("Rules", "Default");
                });
                // The weekly board leaves out the eight-day-old 15 and still holds 100, so it is
                // ranked apart from the overall board.
                Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 }, week.Select(t => t.ScoreSeconds));
            }
        }

        /// <summary>
        /// Unlike in AppTests, Practice here is the full element name.
        /// </summary>
        private const string Practice = "QuestionPracticeControl.textBlockQuestion";
        private const string Game = "QuestionGameControl";
        /// <summary>
        /// Fifteen characters; typing two more and seeing only these listed shows that a name is
        /// cut to fifteen.
        /// </summary>
        private const string Name15 = "一二三四五六七八九十一二三四五";

        // the debug start's last question answered right: a game of about 3:00, and a record while the board has room
        private static string FinishDebugGame(Phone phone)
        {
            phone.Do("tap ButtonStartDebug");
            phone.Do("tap " + Game + ".listBoxChoices " + phone.RightChoice(Game));
            // Waits until the host reports the leaderboard storyboard, which the record entry
            // uses.
            string output = phone.WaitFor("StoryboardHighLeaderBoard");
            return output + phone.Do("show");
        }

        [Fact]
        public void ARecordIsSubmittedOnlineAndListedInBothLeaderboards()
        {
            using (new Services())
            using (Phone phone = new Phone())
            {
                string shown = FinishDebugGame(phone);
                // A time near three minutes, flagged as a new record on the overall board.
                Assert.Matches(@"^3:0\d 总排行榜新纪录！$", Phone.Text(shown, "textBlockTimer"));
                // The name box is printed in brackets, empty on the first record; starting a game
                // is disabled while the entry is open.
                Assert.Equal("[]", Phone.Text(shown, "TextboxUserName"));
                Assert.EndsWith("(disabled)", Phone.Text(shown, "ButtonStartGame"));
                phone.Do("type TextboxUserName " + Name15 + "六七");
                phone.Do("tap buttonSubmitOnline");
                // The submission is asynchronous, so the output is polled until the online list
                // has an item.
                shown = phone.ShowWhen(s => Phone.Items(s, "listBoxOnlineHighScore").Count > 0);
                Assert.Matches(@"^1 \S+ " + Name15 + @" 3:0\d$", Phone.Items(shown, "listBoxOnlineHighScore").Single());
                // The name entry is gone after a successful submission.
                Assert.Null(Phone.Text(shown, "TextboxUserName"));
                phone.Do("tap Button7DaysLeaderBoard");
                shown = phone.ShowWhen(s => Phone.Items(s, "listBoxOnline7DaysHighScore").Count > 0);
                Assert.Contains(Name15, Phone.Items(shown, "listBoxOnline7DaysHighScore").Single());

                // the name is kept for the next record; cancel sends nothing
                shown = FinishDebugGame(phone);
                // The name typed for the previous record is offered again.
                Assert.Equal("[" + Name15 + "]", Phone.Text(shown, "TextboxUserName"));
                phone.Do("tap buttonCancel");
                shown = phone.Do("show");
                Assert.Null(Phone.Text(shown, "TextboxUserName"));
                // Cancel closes the entry and re-enables the start button, whose caption loses
                // "(disabled)".
                Assert.Equal("开始", Phone.Text(shown, "ButtonStartGame"));
            }
        }

        [Fact]
        public void AnEmptyNameOrAScoreThatIsNoLongerARecordIsRefused()
        {
            using (new Services())
            using (Phone phone = new Phone())
            {
                FinishDebugGame(phone);
                // An empty name is refused at once with a message box.
                Assert.Contains("MessageBox: 请输入你的名字", phone.Do("tap buttonSubmitOnline"));
                // Ten times of 1 to 10 seconds fill the board, so the three-minute game no longer
                // qualifies when it is submitted.
                for (int seconds = 1; seconds <= 10; seconds++)
                    Services.Add("NaoJin", seconds, DateTime.Now);
                phone.Do("type TextboxUserName 小明");
                phone.Do("tap buttonSubmitOnline");
                // The refusal comes back from the server, so the test waits for the message box.
                Assert.Contains("MessageBox: 这个成绩没有进入排行榜", phone.WaitFor("MessageBox"));
            }
        }

        [Fact]
        public void SpeakPlaysTheQuestionAndThenTheAnswer()
        {
            using (Services services = new Services())
            using (Phone phone = new Phone())
            {
                string question = Phone.Text(phone.Do("show"), Practice);
                string answer = Phone.Problems("3600Jianti.txt").First(p => p.Question == question).Answer;
                // The question and the answer are fetched as separate clips; the wait ends when
                // the second one's playing line with its byte count appears.
                string played = phone.Do("tap ButtonSpeak") + phone.WaitFor("speech/2.wav (");
                Assert.Matches(@"MediaElement: playing http://localhost:52380/speech/1.wav \(\d+ bytes\)\nMediaElement: playing http://localhost:52380/speech/2.wav", played);
                string log = services.Log.ToString();
                // The question is sent without its trailing full-width question mark, and the
                // answer with the "答案是：" prefix, both as zh-chs.
                Assert.Contains("Speak zh-chs: " + question.TrimEnd('？') + " -> http://localhost:52380/speech/1.wav", log);
                Assert.Contains("Speak zh-chs: 答案是：" + answer + " -> http://localhost:52380/speech/2.wav", log);
            }
        }

        [Fact]
        public void AutoSpeakNextGoesOnToTheNextQuestionUntilTappedAgain()
        {
            using (new Services())
            using (Phone phone = new Phone())
            {
                string question = Phone.Text(phone.Do("show"), Practice);
                phone.Do("tap ButtonAutoSpeakNext");
                // While auto speaking, the button shows the stop caption.
                Assert.Equal("停止自动朗读", Phone.Text(phone.Do("show"), "ButtonAutoSpeakNext"));
                // The third clip belongs to the next question, so by then the app has moved on.
                phone.WaitFor("speech/3.wav (");
                string next = Phone.Text(phone.Do("show"), Practice);
                Assert.NotEqual(question, next);

                phone.Do("tap ButtonAutoSpeakNext");
                // Six seconds after the second tap bring no fifth clip, so speaking stopped.
                Assert.DoesNotContain("speech/5.wav", phone.Do("wait 6"));
                string shown = phone.Do("show");
                Assert.Equal(next, Phone.Text(shown, Practice));
                Assert.Equal("自动朗读下一题", Phone.Text(shown, "ButtonAutoSpeakNext"));
            }
        }

        [Fact]
        public void AboutListsTheMakersAppsInTheQueryLanguageAndOpensOne()
        {
            using (new Services())
            {
                // The About page is opened directly with query values, and the proxy sends the
                // app's web requests to the local server, which supplies the app list.
                using (Phone phone = new Phone(page: "/Utils;component/About.xaml?AppName=脑筋急转弯&Line1=第一行&language=CN", proxy: "http://localhost:52380"))
                {
                    string shown = phone.ShowWhen(s => Phone.Items(s, "listBoxApps").Count > 0);
                    Assert.Equal("脑筋急转弯", Phone.Text(shown, "ApplicationTitle"));
                    Assert.Equal("第一行", Phone.Text(shown, "textBlockLine1"));
                    Assert.Equal(new[] { "脑筋急转弯", "笑话大全", "猜谜语" }, Phone.Items(shown, "listBoxApps"));
                    // Tapping item 1 opens that app's marketplace details by its identifier.
                    Assert.Contains("MarketplaceDetailTask: ContentType=Applications, ContentIdentifier=6f1c2a40-0002-4b7e-9c1d-3a5e7b9d0002", phone.Do("tap listBoxApps 1"));
                }
                using (Phone phone = new Phone(page: "/Utils;component/About.xaml", proxy: "http://localhost:52380"))
                {
                    string shown = phone.ShowWhen(s => Phone.Items(s, "listBoxApps").Count > 0);
                    // Without a language value the English names are used.
                    Assert.Equal(new[] { "Brain Teasers", "Jokes", "Riddles" }, Phone.Items(shown, "listBoxApps"));
                }
                // a language that the list has no names in
                using (Phone phone = new Phone(page: "/Utils;component/About.xaml?language=EN", proxy: "http://localhost:52380"))
                {
                    // An unknown language still lists all three apps.
                    Assert.Equal(3, Phone.Items(phone.ShowWhen(s => Phone.Items(s, "listBoxApps").Count > 0), "listBoxApps").Count);
                }
            }
            // a proxy that answers with a page that is not XML
            HttpListener proxy = new HttpListener();
            // A second listener on port 52381 plays a proxy that answers with text that is not
            // XML.
            proxy.Prefixes.Add("http://*:52381/");
            proxy.Start();
            using (Phone phone = new Phone(page: "/Utils;component/About.xaml", proxy: "http://localhost:52381"))
            {
                IAsyncResult request = proxy.BeginGetContext(null, null);
                // The About page is expected to request its list within 30 seconds.
                Assert.True(request.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(30)));
                HttpListenerResponse response = proxy.EndGetContext(request).Response;
                byte[] page = Encoding.UTF8.GetBytes("Service unavailable");
                response.OutputStream.Write(page, 0, page.Length);
                response.Close();
                // The app must handle the unreadable reply without an unhandled exception.
                Assert.DoesNotContain("Unhandled exception", phone.Do("wait 1"));
            }
            proxy.Stop();
        }
    }
}
