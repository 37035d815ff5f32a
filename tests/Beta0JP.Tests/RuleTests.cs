/*
 * Tests that drive the app through a Session, tapping buttons and typing by the "[n]" numbers its
 * text screens show. They check how syllables are chosen, when the card and writing tests unlock,
 * chart colours, card statistics, that progress outlives a restart, and how missed syllables are
 * asked again. The helpers SelectButtons, Asked and Answer find the block buttons on the screen
 * and look up the right answer in the hiragana rows of the database. Each session gets a fresh
 * data folder unless it is given one, so counts start from the copied database.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Beta_0_JP;
using Xamarin.Forms;
using Xunit;

namespace Beta0JP.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through the app as the phone starts it.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void NextNeedsFourSyllablesAcrossBothCharts()
        {
            using (var app = new Session())
            {
                // The や line alone leaves NEXT hidden; adding the ン line from the katakana tab
                // brings it, so the count spans both charts.
                app.Tap("START").TickLine("や");
                Assert.DoesNotContain("NEXT", app.Screen);
                app.Tap("Katakana").TickLine("ン");
                Assert.Contains("NEXT", app.Screen);
                Assert.StartsWith("== ChoosePage", app.Tap("Hiragana").Tap("NEXT").Screen);

                // After back, tapping the や line again toggles it; the わ line with ン is still too
                // few, and the ワ line makes enough.
                app.Do("back").TickLine("や").TickLine("わ");
                Assert.DoesNotContain("NEXT", app.Screen);
                Assert.StartsWith("== ChoosePage", app.Tap("Katakana").TickLine("ワ").Tap("Hiragana").Tap("NEXT").Screen);
            }
        }

        [Fact]
        public void BlockButtonsTickTheirWholeBlockOnlyOrClearItWhenAllIsTicked()
        {
            using (var app = new Session())
            {
                // The first syllable of each line of the plain chart, which the first block button
                // covers.
                var block = new[] { "あ", "か", "さ", "た", "な", "は", "ま", "や", "ら", "わ", "ん" };
                // Index 0 is the first "ALL" button on the screen; with か already ticked, it fills
                // the rest of its block and leaves the voiced が alone.
                app.Tap("START").TickLine("か").Do("tap " + SelectButtons(app)[0]);
                Assert.All(block, s => Assert.True(app.Ticked(s)));
                Assert.False(app.Ticked("が"));
                // A second tap clears the block because every syllable in it is ticked.
                app.Do("tap " + SelectButtons(app)[0]);
                Assert.All(block, s => Assert.False(app.Ticked(s)));
                // Index 2 is the block of combined syllables, from きゃ to ぴゃ.
                app.Do("tap " + SelectButtons(app)[2]);
                Assert.True(app.Ticked("きゃ") && app.Ticked("ぴゃ"));

                // On the katakana tab, index 1 fills the voiced block; the plain カ and the
                // combined キャ stay unticked.
                app.Tap("Katakana").TickLine("ガ").Do("tap " + SelectButtons(app)[1]);
                Assert.All(new[] { "ガ", "ザ", "ダ", "バ", "パ" }, s => Assert.True(app.Ticked(s)));
                Assert.False(app.Ticked("カ") || app.Ticked("キャ"));
            }
        }

        static string[] SelectButtons(Session app)
        {
            // Button numbers of every "[n] ALL" on the screen, in screen order, kept as strings to
            // append to "tap ".
            return Regex.Matches(app.Screen, @"\[(\d+)\] ALL").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void CardsNeedFourDistinctReadingsWhileTheWritingTestCountsDuplicates()
        {
            using (var app = new Session())
            {
                // These two lines give enough syllables for NEXT, but the card page refuses them
                // while the writing test still starts.
                app.OpenSettings("じゃ", "ぢゃ").Tap("START");
                Assert.EndsWith("!! Alert: Choose 4 characters with a unique transcription to unlock the card page [OK]", app.Screen);
                Assert.StartsWith("== ChoosePage", app.Do("OK").Screen);
                Assert.StartsWith("== PageTestWriting", app.Tap("WRITE TEST").Tap("START").Screen);
            }
        }

        [Fact]
        public void WritingTestStripsAllButLatinLettersAndKanaWithAWarning()
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ").Tap("WRITE TEST").Tap("START");
                // The page is taken from the running Application so the opacity of its notCorrect
                // label can be watched directly.
                var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
                var warning = page.FindByName<Label>("notCorrect");
                var shown = new List<double>();
                // Records the label's opacity on every property change, so shown holds each state
                // the warning passes through.
                warning.PropertyChanged += (sender, e) => shown.Add(warning.Opacity);

                // Digits, space, comma and "!" are stripped, leaving "Ka"; the warning rises to
                // 0.7 and falls back to 0.
                app.Do("type 1 Ka 1,!");
                Assert.Equal("[1] \"Ka\"", app.Lines.Last());
                Assert.Equal(new[] { 0.7, 0.0 }, shown.Distinct());
                Assert.Equal(0, warning.Opacity);

                shown.Clear();
                // Hiragana and katakana are both kept, and the warning label does not change at
                // all.
                app.Do("type 1 かカ");
                Assert.Equal("[1] \"かカ\"", app.Lines.Last());
                Assert.Empty(shown);
            }
        }

        [Fact]
        public void ChartColourFollowsTheScaledRightCountAndStopsAtTheLastColour()
        {
            using (var app = new Session())
            {
                // Ids 1 to 4 are あ to え here and ア to エ on the katakana tab; お, イ and ウ keep no
                // counts and show no colour.
                app.SetCounts(Session.Hiragana, 1, 25, 20, 5);
                app.SetCounts(Session.Hiragana, 2, 50, 20, 30);
                app.SetCounts(Session.Hiragana, 3, 20, 10, 10);
                app.SetCounts(Session.Hiragana, 4, 90, 80, 10);
                app.SetCounts(Session.Katakana, 1, 6, 3, 3);
                app.SetCounts(Session.Katakana, 4, 90, 80, 10);
                // Counts written to the file show only after the charts are reloaded.
                app.OpenChartsAfresh();
                // あ and い both have 20 right yet differ in colour, while い and う share one, so the
                // colour rests on more than the right count alone.
                Assert.Equal("[4] [ ] Ø [5] あ #FFE6C4 [6] い #FFD6C8 [7] う #FFD6C8 [8] え #CDFFD9 [9] お", app.Line("あ"));
                Assert.Equal("[4] [ ] Ø [5] ア #FCD0CB [6] イ [7] ウ [8] エ #CDFFD9 [9] オ", app.Tap("Katakana").Line("ア"));
            }
        }

        [Fact]
        public void CardCapsItsCountsAndPercentage()
        {
            using (var app = new Session())
            {
                // Counts above 999 and totals above 9999 print with "+", and the percentage shown
                // stops at 100%.
                app.SetCounts(Session.Hiragana, 1, 10000, 1000, 9000);
                app.SetCounts(Session.Hiragana, 2, 50, 40, 10);
                // Exactly 999 and 9999 print as they are, with no "+".
                app.SetCounts(Session.Katakana, 1, 9999, 999, 999);
                app.SetCounts(Session.Katakana, 2, 30, 10, 20);
                app.OpenChartsAfresh();
                // The card's last two lines hold the percentage with the right and wrong counts,
                // then the total.
                Assert.Equal(new[] { "100% / 999+ 999+", "correct all 9999+ uncorrect" }, app.Tap("あ").Lines.Skip(5));
                // "(button)" closes the card and returns to the charts.
                Assert.Equal(new[] { "52% / 40 10", "correct all 50 uncorrect" }, app.Tap("(button)").Tap("い").Lines.Skip(5));
                app.Tap("(button)").Tap("Katakana");
                Assert.Equal(new[] { "100% / 999 999", "correct all 9999 uncorrect" }, app.Tap("ア").Lines.Skip(5));
                Assert.Equal(new[] { "7% / 10 20", "correct all 30 uncorrect" }, app.Tap("(button)").Tap("イ").Lines.Skip(5));
            }
        }

        [Fact]
        public void DatabaseIsCopiedOnceAndKeptByTheNextStart()
        {
            string data;
            using (var first = new Session())
            {
                // The first session copies the database into this folder, and the second session
                // reuses the same folder.
                data = first.Data;
                first.SetCounts(Session.Hiragana, 1, 2, 2, 0);
            }
            using (var second = new Session(data))
            {
                // The two right answers written by the first session still colour あ after the
                // restart.
                Assert.Contains("] あ #FCD0CB", second.Tap("START").Line("あ"));
                // Row 0 is あ, the row with Id 1 that the first session updated.
                Assert.Equal(2, Session.HiraganaRows[0].TrueCount);
            }
        }

        [Theory]
        [InlineData("JAPANESE ENGLISH")]
        [InlineData("ENGLISH JAPANESE")]
        public void CardReviewRoundAsksEachMissedSyllableOnceAndRecordsItsAnswerOnIt(string direction)
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ", "か").Tap(direction).Tap("START");
                var missed = new List<string>();
                var answered = 0;
                // Test gives the question line and each answer button's number by its text.
                var (question, answers) = app.Test();
                while (missed.Count < 4)
                {
                    // Misses only syllables past the first four of the chosen list, so that an index into the
                    // missed ones never names the same syllable in the full list.
                    if (!missed.Contains(question) && !"あいうえ".Contains(Asked(question).JapanSyllable))
                    {
                        // Taps a wrong answer first; the right answer is then tapped as well, so a
                        // missed question counts twice in this round.
                        app.Do("tap " + answers.First(a => a.Key != Answer(question)).Value);
                        missed.Add(question);
                    }
                    // Counts every question asked in the first round, missed or not.
                    answered++;
                    (question, answers) = app.Do("tap " + answers[Answer(question)]).Test();
                }

                // Taken so that the review round can be shown to add no vibration.
                var vibrations = Regex.Matches(app.Output, "~ vibrate").Count;
                // Snapshot of the counts after the first round, to compare each missed row against
                // after its single review answer.
                var before = Session.HiraganaRows;
                var reviewed = new List<string>();
                // One question for each missed syllable, each answered right.
                for (var i = 0; i < missed.Count; i++)
                {
                    reviewed.Add(question);
                    (question, answers) = app.Do("tap " + answers[Answer(question)]).Test();
                }
                Assert.Equal(missed.OrderBy(q => q), reviewed.OrderBy(q => q));
                Assert.Equal(vibrations, Regex.Matches(app.Output, "~ vibrate").Count);
                // Each missed row gains exactly one total and one right answer in review, and
                // keeps the single wrong answer from the first round.
                Assert.All(missed.Select(Asked), row => Assert.Equal(
                    (before[row.Id - 1].TotalCount + 1, before[row.Id - 1].TrueCount + 1, 1), (row.TotalCount, row.TrueCount, row.FalseCount)));
                // Holds only while every row starts at zero: each question counts once, and each
                // missed one counts twice more, for its wrong tap and its review.
                Assert.Equal(answered + missed.Count * 2, Session.HiraganaRows.Sum(r => r.TotalCount));
            }
        }

        [Fact]
        public void CardButtonsOfferOneSyllableOfTheAskedReadingWhenBothChartsShareIt()
        {
            using (var app = new Session())
            {
                // The か line on both charts gives each reading one hiragana and one katakana
                // syllable.
                app.Tap("START").TickLine("か").Tap("Katakana").TickLine("カ").Tap("NEXT").Tap("ENGLISH JAPANESE").Tap("START");
                for (var i = 0; i < 6; i++)
                {
                    var (question, answers) = app.Test();
                    // Exactly one button shows a syllable with the asked reading, even though both
                    // charts hold one.
                    var right = Assert.Single(answers, a => Session.Readings[a.Key] == question);
                    app.Do("tap " + right.Value);
                }
            }
        }

        /// <summary>
        /// The chosen hiragana that a test asks, by its syllable or by its reading.
        /// </summary>
        static DbTables Asked(string question)
        {
            // Throws unless exactly one chosen hiragana row has the question as its syllable or
            // its reading.
            return Session.HiraganaRows.Single(r => r.JapanSyllable == question || r.EngSyllable == question);
        }

        /// <summary>
        /// The right answer to a question: the reading of a syllable, or the syllable of a reading.
        /// </summary>
        static string Answer(string question)
        {
            var row = Asked(question);
            // A syllable question wants the reading, and a reading question wants the syllable.
            return question == row.JapanSyllable ? row.EngSyllable : row.JapanSyllable;
        }

        [Theory]
        [InlineData("JAPANESE ENGLISH")]
        [InlineData("ENGLISH JAPANESE")]
        public void WritingRepeatRoundAsksTheMissedSyllableAndRecordsItsAnswerOnIt(string direction)
        {
            using (var app = new Session())
            {
                app.OpenSettings("あ", "か").Tap(direction).Tap("WRITE TEST").Tap("START");
                var question = app.Test().Question;
                // If あ comes first, it is answered right and skipped so that the syllable missed
                // below is a different one.
                if (Asked(question).JapanSyllable == "あ")
                {
                    // The first of the chosen list: an index into the missed ones would name it too.
                    question = app.Do("type 1 " + Answer(question), "enter 1").Test().Question;
                }
                for (var i = 0; i < 9; i++)
                {
                    // Each wrong entry vibrates once and keeps the same question, so all nine land
                    // on one syllable.
                    app.Do("type 1 zz", "enter 1");
                }
                // The right answer after the misses brings the same syllable back for the repeat
                // round.
                Assert.Equal(question, app.Do("type 1 " + Answer(question), "enter 1").Test().Question);

                app.Do("type 1 " + Answer(question), "enter 1");
                Assert.Equal(9, Regex.Matches(app.Output, "~ vibrate").Count);
                var row = Asked(question);
                // Nine wrong entries and two right answers, one in each round, give a total of 11.
                Assert.Equal((11, 2, 9), (row.TotalCount, row.TrueCount, row.FalseCount));
            }
        }
    }
}
