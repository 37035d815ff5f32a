using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Beta0JP.Tests
{
    /// <summary>
    /// One test a job of the app, each from the launcher activity as the phone starts it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void LaunchShowsTheSplashForThreeSecondsThenTheMainPageAndCopiesTheDatabase()
        {
            using (var app = new Session())
            {
                Assert.StartsWith("== MainPage", app.Screen);
                // The bound is 2.9 s, a tenth under the three seconds the test name states.
                Assert.True(app.Clock.Elapsed >= TimeSpan.FromSeconds(2.9));
                // The phone prints "~ start " and the type name as each activity starts, so the
                // splash activity must start before MainActivity.
                Assert.Matches(@"~ start JPWelnovo\s+~ start MainActivity", app.Output);
                Assert.True(File.Exists(app.DatabasePath));
                Assert.Equal(107, Session.HiraganaRows.Count);
                Assert.Equal(107, Session.KatakanaRows.Count);
            }
        }

        [Fact]
        public void MainPageStartOpensTheChartsAndAboutUsOpensAboutUs()
        {
            using (var app = new Session())
            {
                Assert.StartsWith("== TabbedPageHiraganaKatakana", app.Tap("START").Screen);
                Assert.StartsWith("== AboutUs", app.Do("back").Tap("ABOUT US").Screen);
            }
        }

        [Fact]
        public void AboutUsOpensItsFiveLinksAndItsBackButtonShowsAMainPage()
        {
            using (var app = new Session())
            {
                app.Tap("ABOUT US");
                foreach (var link in new[] { "Patreon", "TW", "FB", "TG", "IG" })
                {
                    // These buttons have no text, so Render shows their image file, such as
                    // ButtonAboutusTW.xml, and Tap matches that.
                    app.Tap("ButtonAboutus" + link + ".xml");
                }
                // Each link goes through the stub's OpenUriAction, which prints "~ open " and the
                // address.
                Assert.Equal(5, Regex.Matches(app.Output, "~ open https://").Count);
                Assert.Contains("~ open https://t.me/northwindstudio", app.Output);
                Assert.StartsWith("== MainPage", app.Tap("ButtonAboutusBack.xml").Screen);
            }
        }

        [Fact]
        public void ChartsShowEverySyllableWithItsReadingAndColourItsProgressOnReturnFromATest()
        {
            using (var app = new Session())
            {
                app.Tap("START");
                AssertChart(app.Screen, Session.HiraganaRows.Select(r => r.JapanSyllable), Session.HiraganaRows.Select(r => r.EngSyllable));
                app.Tap("Katakana");
                AssertChart(app.Screen, Session.KatakanaRows.Select(r => r.JapanSyllable), Session.KatakanaRows.Select(r => r.EngSyllable));

                app.Tap("Hiragana").TickLine("あ").Tap("NEXT").Tap("START");
                var (question, answers) = app.Test();
                // answers maps each reading to its target number; the two backs leave the test and
                // then the settings page.
                app.Do("tap " + answers[Session.Readings[question]], "back", "back");
                // A right answer recolours the syllable's button, so its line reads like "[5] あ
                // #FCD0CB".
                Assert.Contains("] " + question + " #FCD0CB", app.Line(question));
            }
        }

        static void AssertChart(string screen, IEnumerable<string> syllables, IEnumerable<string> readings)
        {
            var kana = syllables.ToList();
            // The regex takes each target's first word; keeping only kana leaves the syllable
            // buttons in grid order (rows, then columns), which must match the table order.
            Assert.Equal(kana, Regex.Matches(screen, @"\[\d+\] (\S+)").Select(m => m.Groups[1].Value).Where(kana.Contains));
            // Reading labels carry no "[" and are not section headings; a grid row's one-line
            // children are joined with spaces, so splitting them gives the readings in order.
            var readingLines = screen.Split(Environment.NewLine).Where(l => !l.Contains('[') && !l.Contains("dakuon") && !l.Contains("jóon"));
            Assert.Equal(readings, readingLines.SelectMany(l => l.Split(' ')));
        }

        [Fact]
        public void ChoosingALineOffersNextWhichOpensTheTestSettings()
        {
            using (var app = new Session())
            {
                app.Tap("START");
                // A disabled button would still show as "(NEXT)", so its absence means the button
                // is hidden.
                Assert.DoesNotContain("NEXT", app.Screen);
                app.TickLine("か");
                Assert.True(app.Ticked("か"));
                Assert.StartsWith("== ChoosePage", app.Tap("NEXT").Screen);
            }
        }

        [Fact]
        public void TappingASyllableShowsItsCardAndTappingAboveTheCardClosesIt()
        {
            using (var app = new Session())
            {
                app.SetCounts(Session.Katakana, 6, 3, 2, 1);
                app.OpenChartsAfresh().Tap("Katakana").Tap("カ");
                // "[1] (button)" is a button with neither text nor image file; "カ [2] ⟳ #FF5F5F"
                // is one grid row: a label and a coloured reset button.
                Assert.Equal(new[] { "== InformationSyllablePage", "[1] (button)", "カ [2] ⟳ #FF5F5F", "katakana", "-ka-", "2% / 2 1", "correct all 3 uncorrect" }, app.Lines);
                Assert.StartsWith("== TabbedPageHiraganaKatakana", app.Tap("(button)").Screen);
            }
        }

        [Fact]
        public void ResetAsksFirstThenZeroesTheSyllableOnYesAndKeepsItOnNo()
        {
            using (var app = new Session())
            {
                app.SetCounts(Session.Hiragana, 7, 5, 4, 1);
                app.OpenChartsAfresh().Tap("き #FFD1C9").Tap("⟳");
                // Render appends the alert as "!! Title: Message [Accept] [Cancel]".
                Assert.EndsWith("!! Alert: Do you really want to reset your progress? [Yes] [No]", app.Screen);
                // "No" matches the Cancel text, so the alert is answered false.
                app.Do("No");
                Assert.StartsWith("== InformationSyllablePage", app.Screen);
                // The 5 passed to SetCounts is read back as TotalCount, untouched by No.
                Assert.Equal(5, Session.HiraganaRows[6].TotalCount);

                app.Tap("⟳").Do("Yes");
                Assert.StartsWith("== TabbedPageHiraganaKatakana", app.Screen);
                // After Yes the button loses its colour suffix, so the next "[" follows the
                // syllable directly.
                Assert.Matches(@"\] き \[", app.Line("き"));
                var row = Session.HiraganaRows[6];
                Assert.Equal((0, 0, 0), (row.TotalCount, row.TrueCount, row.FalseCount));
            }
        }

        [Fact]
        public void TestSettingsOpenTheChosenTestInTheChosenDirection()
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ").Tap("ENGLISH JAPANESE").Tap("WRITE TEST").Tap("START");
                Assert.StartsWith("== PageTestWriting", app.Screen);
                Assert.Contains(app.Test().Question, new[] { "a", "i", "u", "e", "o" });

                app.Do("back").Tap("JAPANESE ENGLISH").Tap("CARD TEST").Tap("START");
                Assert.StartsWith("== PageTestCard", app.Screen);
                Assert.Contains(app.Test().Question, new[] { "あ", "い", "う", "え", "お" });
            }
        }

        [Fact]
        public void CardTestVibratesAndRecordsAMissThenRecordsASuccessAndAsksAgainAfterASecond()
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ").Tap("START");
                var (question, answers) = app.Test();
                var reading = Session.Readings[question];
                app.Do("tap " + answers.First(a => a.Key != reading).Value);
                // The stub's Vibration prints each vibration's length in milliseconds.
                Assert.Contains("~ vibrate 150 ms", app.Output);

                var clock = Stopwatch.StartNew();
                app.Do("tap " + answers[reading]);
                Assert.NotEqual(question, app.Test().Question);
                // 0.9 s allows slack under the one-second pause before the next question.
                Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(0.9));
                var row = Session.HiraganaRows.Single(r => r.JapanSyllable == question);
                // One miss, then one hit: two answers in total, one true and one false.
                Assert.Equal((2, 1, 1), (row.TotalCount, row.TrueCount, row.FalseCount));
            }
        }

        [Fact]
        public void WritingTestVibratesAndRecordsAMissThenRecordsASuccessAndAsksAgainAfterASecond()
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ").Tap("WRITE TEST").Tap("START");
                var question = app.Test().Question;
                app.Do("type 1 zz", "enter 1");
                Assert.Contains("~ vibrate 250 ms", app.Output);
                // A miss keeps the same question on the screen.
                Assert.Equal(question, app.Test().Question);

                var clock = Stopwatch.StartNew();
                // The reading is typed in upper case and still counts as correct.
                app.Do("type 1 " + Session.Readings[question].ToUpper(), "enter 1");
                Assert.NotEqual(question, app.Test().Question);
                Assert.True(clock.Elapsed >= TimeSpan.FromSeconds(0.9));
                var row = Session.HiraganaRows.Single(r => r.JapanSyllable == question);
                Assert.Equal((2, 1, 1), (row.TotalCount, row.TrueCount, row.FalseCount));
            }
        }

        [Fact]
        public void BackLeavesTheTestTheSettingsAndTheChartsOnePageAtATimeThenTheApp()
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ").Tap("START");
                Assert.StartsWith("== ChoosePage", app.Do("back").Screen);
                Assert.StartsWith("== TabbedPageHiraganaKatakana", app.Do("back").Screen);
                Assert.StartsWith("== MainPage", app.Do("back").Screen);
                app.Do("back");
                // Ended turns true only when the activity list is empty, so nothing may remain
                // under MainActivity.
                Assert.True(app.Phone.Ended);
            }
        }
    }
}
