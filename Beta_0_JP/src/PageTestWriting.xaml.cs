/*
 * Runs a writing quiz: it shows a random entry from ChoosePage.listWhthAllElements, cleans what
 * the user types, and checks the answer against the other form of the same entry, with
 * ChoosePage.direction choosing which form is shown. Each answer is counted in App.Database as a
 * hiragana or katakana result, found by looking the entry's Id up in MainPage's lists. Misses
 * gather in one list, and once more than 8 pile up, the next correct answer moves them into a
 * repeat stack. Later prompts are drawn from that stack, each once, before the quiz goes back to
 * the full list. Once a prompt is shown, rnd indexes the full list for the entry being checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageTestWriting : ContentPage
    {
        /// <summary>
        /// Text of the prompt last shown; the full-list pick compares against it so the same text
        /// does not come up twice in a row.
        /// </summary>
        string checkedQuestionLabel = "";
        /// <summary>
        /// Position in ChoosePage.listWhthAllElements of the entry whose answer is expected; the
        /// stack pick briefly uses it as a stack index before mapping it back.
        /// </summary>
        int rnd;
        Random random = new Random();
        
        /// <summary>
        /// Every miss is appended here, duplicates included, until the list is flushed into the
        /// repeat stack.
        /// </summary>
        List<DbTables> listWhthFalseElements = new List<DbTables>();
        /// <summary>
        /// Distinct missed entries to be asked again; while it is non-empty, prompts come from here
        /// instead of the full list.
        /// </summary>
        List<DbTables> stackWhthFalseElements = new List<DbTables>();
        /// <summary>
        /// Stack entries already asked in the current round; when its count reaches the stack's
        /// count, both lists are emptied.
        /// </summary>
        List<DbTables> checkStackWhthFalseElements = new List<DbTables>();
        
        public PageTestWriting()
        {
            InitializeComponent();
            
            // When direction is 1, the Japanese syllable is shown and the Latin reading is expected.
            // Otherwise the Latin reading is shown and the Japanese syllable is expected.
            if (ChoosePage.direction == 1)
            {
                int countWhthAllElements = ChoosePage.listWhthAllElements.Count;
                // Random.Next excludes the upper bound, so rnd falls between 0 and count minus 1.
                rnd = random.Next(0, countWhthAllElements);

                questionSyllable.Text = ChoosePage.listWhthAllElements[rnd].JapanSyllable;
                checkedQuestionLabel = questionSyllable.Text; //new label

            }
            else
            {
                int countWhthAllElements = ChoosePage.listWhthAllElements.Count;
                rnd = random.Next(0, countWhthAllElements);

                questionSyllable.Text = ChoosePage.listWhthAllElements[rnd].EngSyllable;
                checkedQuestionLabel = questionSyllable.Text; //new label
            }
        }
        
        /// <summary>
        /// Strips commas and spaces first, then any character outside Latin letters and the two
        /// kana ranges. For example, "ka 1" becomes "ka1" and then "ka".
        /// </summary>
        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Case is ignored, so upper-case Latin letters pass the filter; the commas and spaces
            // in the class are removed by the earlier pass anyway.
            Regex regex = new Regex("[^a-z,ぁ-ゖ, ゠-ヿ ]", RegexOptions.IgnoreCase);
            string withoutSeparators = Regex.Replace(answerSyllable.Text, @"[ ',', ' ' ]", "");
            string formatted = regex.Replace(withoutSeparators, "");

            // The text is rewritten and the warning is shown only when something was removed.
            if (formatted != answerSyllable.Text)

            {
                notCorrect.Opacity = 0.7;
                answerSyllable.Text = formatted;
                // One-shot timer: returning false stops it after its first run, so the warning
                // disappears 0.7 seconds later.
                Device.StartTimer(TimeSpan.FromSeconds(0.7), () => 
                {
                    notCorrect.Opacity = 0;
                    return false;
                });
            }
        }
        
         /// <summary>
         /// Checks the submitted answer. A correct answer records a hit, updates the repeat stack,
         /// then shows a green background for one second before the next prompt. A wrong answer
         /// clears the field, vibrates, records a miss and keeps the same prompt.
         /// </summary>
         async void TextChangedAnswer(object sender, EventArgs e)
        {
            if (ChoosePage.direction == 1)
            {
                // Only the typed text is lower-cased, so the stored EngSyllable has to be lower
                // case to match.
                if (answerSyllable.Text.ToLower() == ChoosePage.listWhthAllElements[rnd].EngSyllable)
                {
                    answerSyllable.Text = "";

                    // The entry's Id minus one is used as a position in MainPage's hiragana list,
                    // and a matching syllable there marks the entry as hiragana. Otherwise the
                    // katakana list is tried the same way, and if neither matches, nothing is
                    // recorded.
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddTrueHiragana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddTrueKatakana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    
                    // Misses collect with duplicates until there are more than 8 of them. Then
                    // each distinct missed syllable moves into the repeat stack once, unless it is
                    // there already. For example, 9 misses over 4 syllables add 4 entries.
                    if (listWhthFalseElements.Count > 8)
                    {
                        var distinctWhthFalseElements = new List<DbTables>(listWhthFalseElements.Distinct());
                        for (int i = 0; i < distinctWhthFalseElements.Count; i++)
                        {
                            if (!stackWhthFalseElements.Contains(distinctWhthFalseElements[i]))
                            {
                                stackWhthFalseElements.Add(distinctWhthFalseElements[i]);
                            }
                        }
                        listWhthFalseElements.Clear();
                    }
                    
                    // Both counts are usually 0 here. When they are equal and non-zero, every
                    // stacked entry has been asked, so the round ends and misses must again exceed
                    // 8 before a new stack forms.
                    if (checkStackWhthFalseElements.Count == stackWhthFalseElements.Count)
                    {
                        stackWhthFalseElements.Clear();
                        checkStackWhthFalseElements.Clear();
                    }
                    
                    if (stackWhthFalseElements.Count != 0)
                    {
                        frameBack.BackgroundColor = Color.FromHex("#c8f7dc");
                        // The callback returns false, so it runs once, picks the next prompt and
                        // restores the background.
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            int countWhthElements = stackWhthFalseElements.Count;
                            // Each stacked entry is asked once a round, even right after the same
                            // prompt was answered.
                            do
                            {
                                rnd = random.Next(0, countWhthElements);
                                questionSyllable.Text = stackWhthFalseElements[rnd].JapanSyllable;
                            } while (checkStackWhthFalseElements.Contains(stackWhthFalseElements[rnd]));

                            checkedQuestionLabel = questionSyllable.Text; //new label
                            checkStackWhthFalseElements.Add(stackWhthFalseElements[rnd]);
                            // Maps the stack index back to the full-list position, so the answer
                            // check and the Id lookups use the entry that was asked.
                            rnd = ChoosePage.listWhthAllElements.IndexOf(stackWhthFalseElements[rnd]);
                            
                            frameBack.BackgroundColor = Color.Transparent;
                            answerSyllable.Focus();
                            return false;
                        });
                    }
                    else
                    {
                        frameBack.BackgroundColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            int countWhthElements = ChoosePage.listWhthAllElements.Count;
                            // Redraws until the displayed text differs from the previous prompt,
                            // so two entries that share the same text also count as a repeat.
                            do
                            {
                                rnd = random.Next(0, countWhthElements);
                                questionSyllable.Text = ChoosePage.listWhthAllElements[rnd].JapanSyllable;
                            } while (questionSyllable.Text == checkedQuestionLabel);

                            checkedQuestionLabel = questionSyllable.Text; //new label

                            frameBack.BackgroundColor = Color.Transparent;
                            answerSyllable.Focus();
                            return false;
                        });
                    }
                }
                else
                {
                    // rnd is left unchanged, so the user retries the same entry until it is
                    // answered correctly.
                    answerSyllable.Text = "";
                    Vibration.Vibrate(TimeSpan.FromSeconds(0.25));

                    // Duplicates are kept, so one syllable missed nine times alone passes the
                    // more-than-8 threshold and later adds a single stack entry.
                    listWhthFalseElements.Add(ChoosePage.listWhthAllElements[rnd]);
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddFalseHiragana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddFalseKatakana(ChoosePage.listWhthAllElements[rnd].Id);
                    }

                    answerSyllable.Focus();
                }
            }
            else
            {
                // Mirrors the direction 1 branch with the fields swapped: the typed kana is
                // compared to JapanSyllable, and later prompts show EngSyllable.
                if (answerSyllable.Text.ToLower() == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                {
                    answerSyllable.Text = "";

                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddTrueHiragana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddTrueKatakana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    
                    // Same flush as in the other direction, with the same threshold; the lists are
                    // shared, so misses from both directions add up.
                    if (listWhthFalseElements.Count > 8)
                    {
                        var distinctWhthFalseElements = new List<DbTables>(listWhthFalseElements.Distinct());
                        for (int i = 0; i < distinctWhthFalseElements.Count; i++)
                        {
                            if (!stackWhthFalseElements.Contains(distinctWhthFalseElements[i]))
                            {
                                stackWhthFalseElements.Add(distinctWhthFalseElements[i]);
                            }
                        }
                        listWhthFalseElements.Clear();
                    }
                    
                    if (checkStackWhthFalseElements.Count == stackWhthFalseElements.Count)
                    {
                        stackWhthFalseElements.Clear();
                        checkStackWhthFalseElements.Clear();
                    }
                    
                    if (stackWhthFalseElements.Count != 0)
                    {
                        frameBack.BackgroundColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            int countWhthElements = stackWhthFalseElements.Count;
                            do
                            {
                                rnd = random.Next(0, countWhthElements);
                                
                                questionSyllable.Text = stackWhthFalseElements[rnd].EngSyllable;
                            } while (checkStackWhthFalseElements.Contains(stackWhthFalseElements[rnd]));

                            checkedQuestionLabel = questionSyllable.Text; //new label
                            checkStackWhthFalseElements.Add(stackWhthFalseElements[rnd]);
                            // As in the other direction, rnd must point back into the full list
                            // before the next answer is checked.
                            rnd = ChoosePage.listWhthAllElements.IndexOf(stackWhthFalseElements[rnd]);

                            frameBack.BackgroundColor = Color.Transparent;
                            answerSyllable.Focus();
                            return false;
                        });
                    }
                    else
                    {
                        frameBack.BackgroundColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            int countWhthElements = ChoosePage.listWhthAllElements.Count;
                            do
                            {
                                rnd = random.Next(0, countWhthElements);
                                questionSyllable.Text = ChoosePage.listWhthAllElements[rnd].EngSyllable;
                            } while (questionSyllable.Text == checkedQuestionLabel);

                            checkedQuestionLabel = questionSyllable.Text; //new label

                            frameBack.BackgroundColor = Color.Transparent;
                            answerSyllable.Focus();
                            return false;
                        });
                    }
                }
                else
                {
                    // A wrong answer keeps the current prompt, as in the other direction.
                    answerSyllable.Text = "";
                    Vibration.Vibrate(TimeSpan.FromSeconds(0.25));

                    listWhthFalseElements.Add(ChoosePage.listWhthAllElements[rnd]);
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddFalseHiragana(ChoosePage.listWhthAllElements[rnd].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[rnd].Id - 1].JapanSyllable == ChoosePage.listWhthAllElements[rnd].JapanSyllable)
                    {
                        await App.Database.AddFalseKatakana(ChoosePage.listWhthAllElements[rnd].Id);
                    }

                    // Focus returns to the entry field at once, since no timer is used on a miss.
                    answerSyllable.Focus();
                }
            }
        }
    }
}
