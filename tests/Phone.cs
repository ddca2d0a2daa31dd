/*
 * Runs the app inside PhoneHost.dll as a child dotnet process and talks to it line by line: a
 * command goes to standard input, and the reply is every output line up to the host's ">" prompt
 * line. An asynchronous reader feeds output lines into a blocking queue that Read drains. The
 * constructor consumes the startup output into Started, so each later Do gets only its own reply.
 * Environment variables give each instance its own data directory, proxy and locale, and static
 * helpers parse "show" output and question files for the tests.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using 脑筋急转弯;

namespace Tests
{
    // The app on the host stand-in (stubs/PhoneHost) in its own process and isolated storage: a command in, the
    // output up to the host's next ">" out.
    internal sealed class Phone : IDisposable
    {
        private readonly Process m_process;
        /// <summary>
        /// Filled by the output handler; CompleteAdding at end of stream lets Close's consuming
        /// loop finish.
        /// </summary>
        private readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();

        public Phone(string dataHome = null, string page = null, string proxy = null, string locale = null)
        {
            // A new temporary directory by default; passing an earlier DataHome reuses what that
            // run saved.
            DataHome = dataHome ?? Directory.CreateTempSubdirectory("phone").FullName;
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardInputEncoding = new UTF8Encoding(false)
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"));
            if (page != null)
                start.ArgumentList.Add(page);
            // The host keeps the app's stored files under XDG_DATA_HOME, which is why reusing
            // DataHome carries settings over.
            start.Environment["XDG_DATA_HOME"] = DataHome;
            if (proxy != null)
                start.Environment["http_proxy"] = proxy;
            if (locale != null)
                start.Environment["LC_ALL"] = locale;
            m_process = Process.Start(start);
            // A null Data marks end of stream; the handler is attached before BeginOutputReadLine
            // so no line is missed.
            m_process.OutputDataReceived += (s, e) => { if (e.Data == null) m_lines.CompleteAdding(); else m_lines.Add(e.Data); };
            m_process.BeginOutputReadLine();
            Started = Read();
        }

        public string DataHome { get; private set; }
        public string Started { get; private set; }

        public string Do(string command)
        {
            m_process.StandardInput.WriteLine(command);
            return Read();
        }

        // ends the input, as the host's user does; returns what the app printed on the way out
        public string Close()
        {
            // Closing input ends the host's session; the remaining lines are drained to end of
            // stream before waiting for exit.
            m_process.StandardInput.Close();
            string rest = string.Join("\n", m_lines.GetConsumingEnumerable());
            m_process.WaitForExit();
            return rest;
        }

        public void Dispose()
        {
            // Only kills a process still running, so it does nothing after Close.
            if (!m_process.HasExited)
                m_process.Kill();
        }

        private string Read()
        {
            StringBuilder output = new StringBuilder();
            string line;
            // Each line waits at most 30 seconds, so a stalled or exited host returns what was
            // gathered rather than hanging; the ">" line itself is left out.
            while (m_lines.TryTake(out line, TimeSpan.FromSeconds(30)) && line != ">")
                output.AppendLine(line);
            return output.ToString();
        }

        // lets timers and replies arrive until the output holds text
        public string WaitFor(string text)
        {
            string output = "";
            // Up to 40 waits of 0.5 host seconds, about 20 seconds; output accumulates, so the
            // text may appear in any wait's reply.
            for (int i = 0; i < 40 && !output.Contains(text); i++)
                output += Do("wait 0.5");
            return output;
        }

        public string ShowWhen(Func<string, bool> ready)
        {
            string shown = Do("show");
            // The result is the last wait's output followed by the fresh "show".
            for (int i = 0; i < 40 && !ready(shown); i++)
                shown = Do("wait 0.5") + Do("show");
            return shown;
        }

        // "Kind NAME: text" of show's output
        public static string Text(string shown, string name)
        {
            // The leading space keeps a name from matching the tail of a longer one; null means
            // the element line is absent, which tests use to check that something is hidden.
            string line = shown.Split('\n').FirstOrDefault(l => l.Contains(" " + name + ": "));
            return line == null ? null : line.Substring(line.IndexOf(": ") + 2).TrimEnd('\r');
        }

        public static List<string> Items(string shown, string list)
        {
            // A list prints a header ending in " name:" followed by "  [i] text" lines; an absent
            // header or no item lines give an empty list.
            return shown.Split('\n').SkipWhile(l => !l.EndsWith(" " + list + ":")).Skip(1).TakeWhile(l => l.StartsWith("  ["))
                        .Select(l => l.Substring(l.IndexOf("] ") + 2)).ToList();
        }

        public static Problems Problems(string file)
        {
            Problems problems = new Problems();
            // The question files are UTF-16 (Encoding.Unicode) and parsed by the app's own
            // Problems.Initialize.
            problems.Initialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file), Encoding.Unicode));
            return problems;
        }

        // the index of the right choice of the question that a QuestionControl shows
        public int RightChoice(string control, string file = "3600Jianti.txt")
        {
            string shown = Do("show");
            string question = Text(shown, control + ".textBlockQuestion");
            // EndsWith ignores the game's "n: " prefix; IndexOf gives -1 if the answer is not
            // among the choices.
            string answer = Problems(file).First(p => question.EndsWith(p.Question)).Answer;
            return Items(shown, control + ".listBoxChoices").IndexOf(answer);
        }
    }
}
