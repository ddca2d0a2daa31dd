// Stand-ins for the app's servers, on one local port (the one in ServiceReferences.ClientConfig):
//   /Service1.svc       the game's leaderboard (IService1, SOAP 1.1 as WCF's basicHttpBinding speaks it), in memory
//   /V2/Soap.svc        the translator's Speak: espeak-ng speaks the text into a WAV that /speech/ serves
//   /data/allApps.xml   the maker's app list for the About page (reached through http_proxy at its own address)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Services
{
    public static class Program
    {
        private const int Port = 52380;
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private static readonly XNamespace Translator = "http://api.microsofttranslator.com/V2";
        private static readonly XNamespace Contract = "http://schemas.datacontract.org/2004/07/XWcfSvc";
        private static readonly string SpeechFolder = Directory.CreateTempSubdirectory("speech").FullName;
        private static readonly List<XElement> s_scores = new List<XElement>();
        private static int s_speeches;

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + Port + "/");
            listener.Start();
            Console.WriteLine("Services on port " + Port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] reply = null;
            string type = "text/xml; charset=utf-8";
            try
            {
                if (path == "/Service1.svc" || path == "/V2/Soap.svc")
                {
                    XElement call = XElement.Load(context.Request.InputStream).Element(Soap + "Body").Elements().First();
                    XElement result = path == "/Service1.svc" ? Leaderboard(call) : Speak(call, context.Request.Url.Authority);
                    reply = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XElement(Soap + "Body",
                        new XElement(call.Name.Namespace + (call.Name.LocalName + "Response"), result))).ToString(SaveOptions.DisableFormatting));
                }
                else if (path == "/data/allApps.xml")
                {
                    reply = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "allApps.xml"));
                }
                else if (path.StartsWith("/speech/") && File.Exists(Path.Combine(SpeechFolder, Path.GetFileName(path))))
                {
                    reply = File.ReadAllBytes(Path.Combine(SpeechFolder, Path.GetFileName(path)));
                    type = "audio/wav";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(path + ": " + ex.Message);
                // A failing call gets status 500 with an empty body, whereas WCF's
                // basicHttpBinding answers a failing call with a SOAP Fault envelope.
                context.Response.StatusCode = 500;
            }
            if (reply == null && context.Response.StatusCode == 200)
                context.Response.StatusCode = 404;
            if (reply != null)
            {
                context.Response.ContentType = type;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            }
            context.Response.Close();
        }

        private static string Arg(XElement call, string name)
        {
            return (string)call.Elements().First(e => e.Name.LocalName == name);
        }

        // IService1: the 10 lowest times of an app and category (in the last 7 days); a time that would enter them
        private static XElement Leaderboard(XElement call)
        {
            string op = call.Name.LocalName;
            XName result = Tempuri + (op + "Result");
            lock (s_scores)
            {
                if (op == "CheckNewScoreAddIfBest")
                {
                    XElement score = call.Element(Tempuri + "myScore");
                    bool best = IsBest(Value(score, "AppID"), Value(score, "Category"), int.Parse(Value(score, "ScoreSeconds")));
                    if (best)
                        s_scores.Add(new XElement(score));
                    Console.WriteLine(op + ": " + Value(score, "UserName") + " " + Value(score, "ScoreSeconds") + " s -> " + best);
                    return new XElement(result, best);
                }
                if (op == "CheckNewScore")
                    return new XElement(result, IsBest(Arg(call, "appID"), Arg(call, "category"), int.Parse(Arg(call, "score"))));
                DateTime since = op == "GetBest10BestTimeOverallLastWeek" ? DateTime.Now.AddDays(-7) : DateTime.MinValue;
                return new XElement(result, new XAttribute(XNamespace.Xmlns + "a", Contract),
                    Best10(Arg(call, "appID"), Arg(call, "category"), since).Select(s => new XElement(Contract + "TimeScore",
                        s.Elements().OrderBy(e => e.Name.LocalName, StringComparer.Ordinal).Select(e => new XElement(Contract + e.Name.LocalName, e.Value)))));
            }
        }

        private static string Value(XElement score, string member)
        {
            return (string)score.Element(Contract + member);
        }

        private static List<XElement> Best10(string appID, string category, DateTime since)
        {
            return s_scores.Where(s => Value(s, "AppID") == appID && Value(s, "Category") == category
                                       && XmlConvert.ToDateTime(Value(s, "DatePlayed"), XmlDateTimeSerializationMode.Local) >= since)
                           .OrderBy(s => int.Parse(Value(s, "ScoreSeconds"))).Take(10).ToList();
        }

        private static bool IsBest(string appID, string category, int seconds)
        {
            List<XElement> best = Best10(appID, category, DateTime.MinValue);
            return best.Count < 10 || seconds < int.Parse(Value(best[9], "ScoreSeconds"));
        }

        // the translator's Speak: a WAV of the text in a voice for the language, and its URL
        private static XElement Speak(XElement call, string authority)
        {
            string language = Arg(call, "language");
            // Only language and text are read from the call; any zh language gets the Mandarin
            // voice and every other language the English one, while the real translator speaks
            // each supported language in its own voice.
            string voice = language.StartsWith("zh") ? "cmn" : "en";
            string file = Interlocked.Increment(ref s_speeches) + ".wav";
            ProcessStartInfo start = new ProcessStartInfo("espeak-ng") { RedirectStandardError = true };
            foreach (string arg in new[] { "-v", voice, "-w", Path.Combine(SpeechFolder, file), Arg(call, "text") })
                start.ArgumentList.Add(arg);
            using (Process espeak = Process.Start(start))
            {
                espeak.WaitForExit();
            }
            string url = "http://" + authority + "/speech/" + file;
            Console.WriteLine("Speak " + language + ": " + Arg(call, "text") + " -> " + url);
            return new XElement(Translator + "SpeakResult", url);
        }
    }
}
