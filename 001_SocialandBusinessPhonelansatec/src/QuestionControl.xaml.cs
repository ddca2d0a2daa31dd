/*
 * Shows one problem at a time from MyProblems, as a list of answer choices, as a show-answer
 * button, or as a next button, and raises OnSucceedAnswer or OnWrongAnswer for the page that hosts
 * it. DisplayNextQuestion and FindAQuestion both go through FindIndex, which walks the list
 * circularly from a start index, and then through Display. Display stores the chosen index in
 * m_index, so the next DisplayNextQuestion continues after it. The general settings are read anew
 * on each Display, and the keyword is read on each DisplayNextQuestion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace 脑筋急转弯
{
    public partial class QuestionControl : UserControl
    {
        public delegate void VoidFunctionNoParam();

        public event VoidFunctionNoParam OnSucceedAnswer;
        public event VoidFunctionNoParam OnWrongAnswer;

        private const int ChoiceCount = 4;
        private static Random m_random = new Random();
        /// <summary>
        /// Only a starting point, since FindIndex reduces m_index + 1 modulo the list size: for
        /// example 7234 with 50 problems starts at 7235 % 50 = 35.
        /// </summary>
        private int m_index = m_random.Next(10000); // start somewhere in the list

        public Problems MyProblems { get; set; }
        public Problem CurrentQuestion { get; private set; }

        // follow the settings "no choices" / "no answer"
        public bool TakeOption { get; set; }

        // take only the questions that contain the keyword of the search panel
        public bool UseKeyword { get; set; }

        public QuestionControl()
        {
            InitializeComponent();
        }

        public void DisplayNextQuestion()
        {
            DisplayNextQuestion(String.Empty);
        }

        public void DisplayNextQuestion(string prefix)
        {
            string keyword = UseKeyword ? MySettings.Setting.Keyword : "";
            // Starts one past the problem shown last, so the same question comes back only when it
            // is the only match; with an empty keyword this is simply the next problem, wrapping
            // from the last to the first.
            int index = FindIndex(keyword, m_index + 1);
            // Either no question contains the keyword or the list is empty: the message replaces
            // the question and only the next button stays, and clicking it raises OnSucceedAnswer.
            if (index < 0)
            {
                textBlockQuestion.Text = string.Format(AppResource.NoQuestionWithKeyword, keyword);
                listBoxChoices.Visibility = Visibility.Collapsed;
                textBlockAnswer.Visibility = Visibility.Collapsed;
                buttonShowAnswer.Visibility = Visibility.Collapsed;
                buttonNext.Visibility = Visibility.Visible;
                return;
            }
            Display(index, prefix);
        }

        /// Show the first question from index on that contains keyword, else the one at index
        public void FindAQuestion(string keyword, int index)
        {
            int found = FindIndex(keyword, index);
            // When nothing matches, index is wrapped into range, so index 120 with 50 problems
            // shows problem 20; an empty list makes this modulo throw DivideByZeroException.
            Display(found < 0 ? index % MyProblems.Count : found, String.Empty);
        }

        private int FindIndex(string keyword, int start)
        {
            // Tries each position once, starting at start and wrapping: start 48 with 50 problems
            // checks 48, 49, 0, 1 … 47, and gives -1 after the full round.
            for (int i = 0; i < MyProblems.Count; i++)
            {
                int index = (start + i) % MyProblems.Count;
                // An empty keyword matches the first problem tried; otherwise the match is a
                // case-sensitive substring search in the question only, never in the answer.
                if (string.IsNullOrEmpty(keyword) || MyProblems[index].Question.Contains(keyword))
                {
                    return index;
                }
            }
            return -1;
        }

        private void Display(int index, string prefix)
        {
            // Because the flags are read here, a change to the check boxes takes effect from the
            // next question; when TakeOption is false they are ignored and choices are always
            // shown.
            GeneralSetting setting = MySettings.Setting.GeneralSetting.CurrentValue;
            bool noChoices = TakeOption && setting.IsCheckboxNoChoicesChecked;
            bool noAnswer = TakeOption && setting.IsCheckboxNoAnswerChecked;

            m_index = index;
            CurrentQuestion = MyProblems[index];
            textBlockQuestion.Text = prefix + CurrentQuestion.Question;
            textBlockAnswer.Text = AppResource.AnswerIs + CurrentQuestion.Answer;
            textBlockAnswer.Visibility = Visibility.Collapsed;
            // Neither flag gives choices only; noChoices alone gives the show-answer button;
            // noAnswer alone gives choices plus the next button; both give the next button only.
            // The answer text always starts hidden.
            buttonShowAnswer.Visibility = (noChoices && !noAnswer) ? Visibility.Visible : Visibility.Collapsed;
            buttonNext.Visibility = noAnswer ? Visibility.Visible : Visibility.Collapsed;
            listBoxChoices.Visibility = noChoices ? Visibility.Collapsed : Visibility.Visible;
            listBoxChoices.ItemsSource = noChoices ? null : GetChoices();
        }

        // the right answer among other problems' answers, shuffled
        private List<string> GetChoices()
        {
            List<string> choices = new List<string> { CurrentQuestion.Answer };
            // At most 100 random draws fill the other slots with distinct answers, so a short list
            // or repeated answers can leave fewer than ChoiceCount choices; two problems give at
            // most two.
            for (int i = 0; choices.Count < ChoiceCount && i < 100; i++)
            {
                string answer = MyProblems[m_random.Next(MyProblems.Count)].Answer;
                if (!choices.Contains(answer))
                {
                    choices.Add(answer);
                }
            }
            // A fresh random key for each item shuffles the list, so the right answer's position
            // changes from question to question.
            return choices.OrderBy(c => m_random.Next()).ToList();
        }

        private void listBoxChoices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string choice = listBoxChoices.SelectedItem as string;
            // A cleared selection gives null, as when a wrong choice is deselected below, so that
            // reset is not taken as an answer.
            if (choice == null)
            {
                return;
            }

            if (choice == CurrentQuestion.Answer)
            {
                if (OnSucceedAnswer != null)
                    OnSucceedAnswer();
            }
            else
            {
                // Clearing the selection lets the same wrong choice be picked again and raise a
                // new change; it re-enters this handler with a null item, which returns at once.
                listBoxChoices.SelectedIndex = -1;
                if (OnWrongAnswer != null)
                    OnWrongAnswer();
            }
        }

        private void buttonShowAnswer_Click(object sender, RoutedEventArgs e)
        {
            textBlockAnswer.Visibility = Visibility.Visible;
            buttonShowAnswer.Visibility = Visibility.Collapsed;
            buttonNext.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The next button raises the same event as a right choice, so the host cannot tell them
        /// apart.
        /// </summary>
        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            if (OnSucceedAnswer != null)
                OnSucceedAnswer();
        }
    }
}
