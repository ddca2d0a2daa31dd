/*
 * Exercises the app end to end through Phone, which runs it in a child host process and trades
 * text commands ("show", "tap", "type", "select", "wait") for printed output. The assertions parse
 * that output with Phone.Text and Phone.Items and compare it with the question lists that
 * Phone.Problems reads from the same files the app uses. Each Phone gets a new data directory
 * unless a test passes one on, so saved settings and best times carry over only where a test
 * reuses DataHome. Two tests instead create App or SettingStorage in this process and inspect
 * controls or storage directly.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using Xunit;
using 脑筋急转弯;

namespace Tests
{
    public class AppTests
    {
        /// <summary>
        /// Names of the two question controls; the host prints their inner elements as
        /// "Control.element", so the element name is appended after a dot.
        /// </summary>
        private const string Practice = "QuestionPracticeControl";
        private const string Game = "QuestionGameControl";

        [Fact]
        public void StartShowsASimplifiedPracticeQuestionWithChoices()
        {
            using (Phone phone = new Phone())
            {
                string shown = phone.Do("show");
                string question = Phone.Text(shown, Practice + ".textBlockQuestion");
                // First throws when the shown question is missing from the simplified list, so
                // this line also fails the test if any other list is loaded.
                Problem problem = Phone.Problems("3600Jianti.txt").First(p => p.Question == question);
                Assert.Contains(problem.Answer, Phone.Items(shown, Practice + ".listBoxChoices"));
                // Distinct makes this check four different choices, not just four rows.
                Assert.Equal(4, Phone.Items(shown, Practice + ".listBoxChoices").Distinct().Count());
                Assert.Equal("我的最佳成绩", Phone.Text(shown, "ButtonMyBestTime"));
            }
        }

        [Fact]
        public void TheRightChoiceShowsAnotherQuestionAndAWrongOneDoesNot()
        {
            using (Phone phone = new Phone())
            {
                // The right index is looked up from the current output, because it depends on the
                // choices shown for this question.
                int right = phone.RightChoice(Practice);
                string question = Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion");
                // (right + 1) % 4 always names another of the four choices: right = 3 gives 0,
                // right = 1 gives 2.
                phone.Do("tap " + Practice + ".listBoxChoices " + (right + 1) % 4);
                Assert.Equal(question, Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));
                phone.Do("tap " + Practice + ".listBoxChoices " + right);
                Assert.NotEqual(question, Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));
            }
        }

        [Fact]
        public void NoChoicesShowsTheAnswerOnRequestAndNoAnswerOnlyGoesOn()
        {
            using (Phone phone = new Phone())
            {
                // The checkbox takes effect from the next question, so the right answer is tapped
                // first to move on to a question shown without choices.
                phone.Do("tap CheckBoxNoChoices");
                phone.Do("tap " + Practice + ".listBoxChoices " + phone.RightChoice(Practice));
                string shown = phone.Do("show");
                Assert.Empty(Phone.Items(shown, Practice + ".listBoxChoices"));
                // A null Text means the line is absent from the output, so the answer stays hidden
                // until buttonShowAnswer is tapped.
                Assert.Null(Phone.Text(shown, Practice + ".textBlockAnswer"));
                phone.Do("tap " + Practice + ".buttonShowAnswer");
                shown = phone.Do("show");
                string question = Phone.Text(shown, Practice + ".textBlockQuestion");
                Assert.Equal("答案是：" + Phone.Problems("3600Jianti.txt").First(p => p.Question == question).Answer, Phone.Text(shown, Practice + ".textBlockAnswer"));

                // With both boxes ticked, neither the answer nor its button is shown, and
                // buttonNext is the only way on.
                phone.Do("tap CheckBoxNoAnswer");
                phone.Do("tap " + Practice + ".buttonNext");
                shown = phone.Do("show");
                // The host prints a ticked check box with the "[x]" prefix.
                Assert.Equal("[x] 不显示选项", Phone.Text(shown, "CheckBoxNoChoices"));
                Assert.Null(Phone.Text(shown, Practice + ".textBlockAnswer"));
                Assert.Null(Phone.Text(shown, Practice + ".buttonShowAnswer"));
                question = Phone.Text(shown, Practice + ".textBlockQuestion");
                phone.Do("tap " + Practice + ".buttonNext");
                Assert.NotEqual(question, Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));
            }
        }

        [Fact]
        public void TheKeywordLimitsPracticeQuestionsOrSaysNoneMatches()
        {
            using (Phone phone = new Phone())
            {
                // ButtonSearch brings up the keyword box; like the check boxes, a keyword applies
                // from the next question, hence the tap on the right choice.
                phone.Do("tap ButtonSearch");
                phone.Do("type TextBoxKeyword 马");
                phone.Do("tap " + Practice + ".listBoxChoices " + phone.RightChoice(Practice));
                Assert.Equal("什么马不能骑？", Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));

                // When no question contains the keyword, the question line turns into a message
                // naming the keyword and the choices are emptied.
                phone.Do("type TextBoxKeyword 没有这个词");
                phone.Do("tap " + Practice + ".listBoxChoices " + phone.RightChoice(Practice));
                string shown = phone.Do("show");
                Assert.Equal("没有包含“没有这个词”的题目", Phone.Text(shown, Practice + ".textBlockQuestion"));
                Assert.Empty(Phone.Items(shown, Practice + ".listBoxChoices"));

                // With no choices to tap, buttonNext is what picks up the restored keyword.
                phone.Do("type TextBoxKeyword 马");
                phone.Do("tap " + Practice + ".buttonNext");
                Assert.Equal("什么马不能骑？", Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));
            }
        }

        [Fact]
        public void ATwentyQuestionGameWithOneWrongAnswerEndsInMyBestTimes()
        {
            using (Phone phone = new Phone())
            {
                // The stopwatch gives the upper bound for the recorded time.
                Stopwatch clock = Stopwatch.StartNew();
                phone.Do("tap ButtonStartGame");
                for (int i = 1; i <= 20; i++)
                {
                    int right = phone.RightChoice(Game);
                    // Game questions are numbered, "1: " to "20: ", so a wrong tap must not
                    // advance the count.
                    Assert.StartsWith(i + ": ", Phone.Text(phone.Do("show"), Game + ".textBlockQuestion"));
                    // At question 7 a wrong choice is tapped first; the loop still reaches exactly
                    // twenty right answers.
                    if (i == 7)
                        phone.Do("tap " + Game + ".listBoxChoices " + (right + 1) % 4);
                    phone.Do("tap " + Game + ".listBoxChoices " + right);
                }
                string shown = phone.Do("show");
                Assert.Null(Phone.Text(shown, Game + ".textBlockQuestion"));
                string best = Phone.Items(shown, "listBoxMyHighScore").Single();
                // The best-time entry reads "rank date m:ss"; prefixing "0:" turns "0:05" into
                // "0:0:05" for TimeSpan.Parse, giving 5 seconds.
                int seconds = (int)TimeSpan.Parse("0:" + best.Split(' ').Last()).TotalSeconds;
                // The time must be at least 5 seconds and at most the measured duration plus 5
                // seconds and one second of rounding.
                Assert.InRange(seconds, 5, 5 + clock.Elapsed.TotalSeconds + 1);
                // A single entry of rank 1, dated today in yyyy-MM-dd form.
                Assert.StartsWith("1 " + DateTime.Now.ToString("yyyy-MM-dd"), best);
                // The timer repeats the recorded time followed by the new-record text.
                Assert.StartsWith(best.Split(' ').Last() + " 我的新纪录！", Phone.Text(shown, "textBlockTimer"));
            }
        }

        [Fact]
        public void DebugStartGoesToTheLastQuestionAtThreeMinutes()
        {
            using (Phone phone = new Phone())
            {
                // The debug start sets the clock to about three minutes and jumps to one fixed
                // question, element 638 % 27 = 17 of the simplified list.
                phone.Do("tap ButtonStartDebug");
                string shown = phone.Do("show");
                Assert.StartsWith("3:0", Phone.Text(shown, "textBlockTimer"));
                Assert.Equal(Phone.Problems("3600Jianti.txt")[638 % 27].Question, Phone.Text(shown, Game + ".textBlockQuestion"));
                phone.Do("tap " + Game + ".listBoxChoices " + phone.RightChoice(Game));
                phone.Do("tap ButtonMyBestTime");
                // One right answer finishes that game, and the resulting time near 3:00 becomes
                // best-time rank 1.
                Assert.Matches(@"^1 \S+ 3:0\d$", Phone.Items(phone.Do("show"), "listBoxMyHighScore").Single());
            }
        }

        [Fact]
        public void TheLanguageSwitchTurnsStringsAndQuestionsTraditionalAndIsKept()
        {
            string dataHome;
            using (Phone phone = new Phone())
            {
                dataHome = phone.DataHome;
                // Item 1 of the language list is Traditional Chinese; the caption then uses the
                // traditional character.
                phone.Do("select listBoxLanguage 1");
                string shown = phone.Do("show");
                Assert.Equal("我的最佳成績", Phone.Text(shown, "ButtonMyBestTime"));
                Assert.Contains(Phone.Problems("3600Fanti.txt"), p => p.Question == Phone.Text(shown, Practice + ".textBlockQuestion"));
                // Closing the input lets the host shut the app down normally instead of Dispose
                // killing it, so the choice is stored in dataHome before the second Phone starts.
                phone.Close();
            }
            // Same data directory, so the saved language is read back on start.
            using (Phone phone = new Phone(dataHome))
            {
                string shown = phone.Do("show");
                Assert.Equal("我的最佳成績", Phone.Text(shown, "ButtonMyBestTime"));
                Assert.Contains(Phone.Problems("3600Fanti.txt"), p => p.Question == Phone.Text(shown, Practice + ".textBlockQuestion"));
            }
            // nothing saved: the phone's own Traditional Chinese
            using (Phone phone = new Phone(locale: "zh_TW.UTF-8"))
            {
                // With nothing saved, LC_ALL set to a Traditional Chinese locale alone selects the
                // traditional questions.
                Assert.Contains(Phone.Problems("3600Fanti.txt"), p => p.Question == Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion"));
            }
        }

        [Fact]
        public void ARightGameAnswerCountsOnceAfterThePageIsLoadedAgain()
        {
            // Runs in this process rather than through Phone, so the page and its controls can be
            // reached as objects.
            App app = new App();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            MainPage page = (MainPage)app.RootFrame.Content;
            // A second Loaded, as after returning from a compose task; if that doubled the answer
            // handlers, one right answer would jump to "3: ".
            page.RaiseLoaded(); // back from the mail or SMS compose task
            QuestionControl game = (QuestionControl)page.FindName(Game);
            ListBox choices = (ListBox)game.FindName("listBoxChoices");
            // Setting SelectedIndex is how a tap on the right choice arrives here.
            choices.SelectedIndex = choices.Items.IndexOf(game.CurrentQuestion.Answer);
            Assert.StartsWith("2: ", ((TextBlock)game.FindName("textBlockQuestion")).Text);
        }

        [Fact]
        public void ShareSendsTheQuestionByEmailSmsAndStatus()
        {
            using (Phone phone = new Phone())
            {
                string question = Phone.Text(phone.Do("show"), Practice + ".textBlockQuestion");
                // Before ButtonShare is tapped, the sharing buttons are hidden and the host says
                // so.
                Assert.Contains("is hidden", phone.Do("tap ButtonEmail"));
                phone.Do("tap ButtonShare");
                // The host prints the body's line breaks escaped, followed by the app's signature
                // line; the trailing "\n" comes from Read.
                Assert.Equal("EmailComposeTask: Subject=Joke Time, Body=" + question + "\\r\\n\\r\\n—— 来自“脑筋急转弯”\n", phone.Do("tap ButtonEmail"));
                phone.Do("tap ButtonShare");
                Assert.StartsWith("SmsComposeTask: Body=" + question, phone.Do("tap ButtonSMS"));
                phone.Do("tap ButtonShare");
                Assert.StartsWith("ShareStatusTask: Status=" + question, phone.Do("tap ButtonSocial"));
            }
        }

        [Fact]
        public void MyBestTimesKeepTheTenLowestAndRefuseZero()
        {
            SettingStorage setting = new SettingStorage();
            // The isolated store is shared within this process, so the list file is removed before
            // and after.
            setting.HighScoreList.DeleteLocalFile();
            // A score of "0" is refused.
            Assert.False(setting.AddToBestTimeList(new OnlineScore { Score = "0" }));
            foreach (int score in new[] { 50, 20, 90, 10, 80, 30, 70, 40, 60, 100 })
                Assert.True(setting.AddToBestTimeList(new OnlineScore { Score = score.ToString() }));
            // Once ten scores are held, a tie with the worst, 100, is refused.
            Assert.False(setting.AddToBestTimeList(new OnlineScore { Score = "100" }));
            // 15 is accepted and pushes 100 out.
            Assert.True(setting.AddToBestTimeList(new OnlineScore { Score = "15" }));

            // Reload reads the list back from storage, so the expected order checks what was saved
            // as well as the sort.
            setting.HighScoreList.Reload();
            Assert.Equal(new[] { 10, 15, 20, 30, 40, 50, 60, 70, 80, 90 }, setting.HighScoreList.CurrentList.Select(s => int.Parse(s.Score)));
            setting.HighScoreList.DeleteLocalFile();
        }
    }
}
