using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Beta_0_JP;
using Beta_0_JP.Droid;
using Rg.Plugins.Popup.Services;
using SQLite;
using Xunit;

// The app keeps its state in static fields, as one process on a phone does, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Beta0JP.Tests
{
    /// <summary>
    /// The app started as the start command starts it, on the stand-in phone, with a data folder of its own.
    /// </summary>
    sealed class Session : IDisposable
    {
        public const string Hiragana = "JapanAlphabetHiragana";
        public const string Katakana = "JapanAlphabetKatakana";

        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        public readonly string Data;
        public readonly Phone Phone;
        public readonly Stopwatch Clock = Stopwatch.StartNew();

        public Session(string data = null)
        {
            Data = data ?? Directory.CreateTempSubdirectory("beta0jp-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data);
            App.database = null;
            Console.SetOut(output);
            Phone = Phone.Start(typeof(JPWelnovo).Assembly);
        }

        public string DatabasePath => Path.Combine(Data, App.DATABASE_NAME);

        /// <summary>
        /// What the phone printed besides its screens: started activities, vibrations, opened addresses.
        /// </summary>
        public string Output => output.ToString();

        public string Screen => Phone.Screen();

        public string[] Lines => Screen.Split(Environment.NewLine);

        public Session Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                Phone.Do(command);
            }
            return this;
        }

        /// <summary>
        /// Taps the button or tab shown as "[n] text".
        /// </summary>
        public Session Tap(string text)
        {
            return Do("tap " + Number(text));
        }

        public int Number(string text)
        {
            var screen = Screen;
            var match = Regex.Match(screen, @"\[(\d+)\] " + Regex.Escape(text) + @"(?=\s|$)", RegexOptions.Multiline);
            Assert.True(match.Success, "no [n] " + text + " on the screen:\n" + screen);
            return int.Parse(match.Groups[1].Value);
        }

        /// <summary>
        /// The chart line that holds the syllable: "[n] [ ] head [n] syllable …".
        /// </summary>
        public string Line(string syllable)
        {
            return Lines.First(l => Regex.IsMatch(l, @"\] " + Regex.Escape(syllable) + @"(?=\s|$)"));
        }

        public bool Ticked(string syllable)
        {
            return Line(syllable).Contains("[x]");
        }

        public Session TickLine(string syllable)
        {
            return Do("tap " + Regex.Match(Line(syllable), @"^\[(\d+)\] \[").Groups[1].Value);
        }

        public static List<DbTables> HiraganaRows => App.Database.GetAllFromTablesHiragana().Result;

        public static List<DbTables> KatakanaRows => App.Database.GetAllFromTablesKatakana().Result;

        /// <summary>
        /// The reading of each syllable of both charts, from the database.
        /// </summary>
        public static Dictionary<string, string> Readings => HiraganaRows.Concat(KatakanaRows).ToDictionary(r => r.JapanSyllable, r => r.EngSyllable);

        public void SetCounts(string table, int id, int total, int right, int wrong)
        {
            // The app copies its database once it shows the main page; opening the file earlier would create it empty.
            Phone.Screen();
            using (var database = new SQLiteConnection(DatabasePath, SQLiteOpenFlags.ReadWrite))
            {
                database.Execute("UPDATE " + table + " SET TotalCount = ?, TrueCount = ?, FalseCount = ? WHERE Id = ?", total, right, wrong, id);
            }
        }

        /// <summary>
        /// Opens the charts after a trip to About Us: the main page shows again and loads the progress from the database.
        /// </summary>
        public Session OpenChartsAfresh()
        {
            return Tap("ABOUT US").Tap("ButtonAboutusBack.xml").Tap("START");
        }

        /// <summary>
        /// Chooses the lines of the syllables on the Hiragana tab, then opens the settings with NEXT.
        /// </summary>
        public Session OpenSettings(params string[] syllables)
        {
            Tap("START");
            foreach (var syllable in syllables)
            {
                TickLine(syllable);
            }
            return Tap("NEXT #FF5F5F");
        }

        /// <summary>
        /// The question of a test page and its answer buttons' numbers by their text.
        /// </summary>
        public (string Question, Dictionary<string, int> Answers) Test()
        {
            var lines = Lines;
            var answers = Regex.Matches(string.Join(" ", lines.Skip(2)), @"\[(\d+)\] (\S+)").ToDictionary(m => m.Groups[2].Value, m => int.Parse(m.Groups[1].Value));
            return (lines[1], answers);
        }

        public void Dispose()
        {
            for (var i = 0; i < 30 && !Phone.Ended; i++)
            {
                Phone.Do("back");
            }
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
            }
            Console.SetOut(console);
        }
    }
}
