/*
 * Shows a popup with the stored practice results for one hiragana or katakana syllable, and lets
 * the user reset that syllable's progress. The static flags Hiragana.hiragana and
 * Katakana.katakana choose the alphabet, and Hiragana.indexHiragana or Katakana.indexKatakana
 * choose the row in the matching MainPage list. The constructor fills the labels, derives a score
 * from the correct and wrong counts, and colours the triangle from MainPage.stackColors. It then
 * clears the flag that chose the alphabet. Two instance fields keep copies of those flags, so the
 * reset handler and ChangeColor still know which alphabet they are working on after the flags are
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationSyllablePage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Field initializers run before the constructor body clears the static flags, so this
        /// keeps the alphabet choice for the reset handler.
        /// </summary>
        public bool switchToButtonResetHiragana = Hiragana.hiragana;
        public bool switchToButtonResetKatakana = Katakana.katakana;

        /// <summary>
        /// Hiragana is checked first, so if both static flags are set, only the hiragana branch
        /// runs and only its flag is cleared.
        /// </summary>
        public InformationSyllablePage()
        {
            // These defaults stay in place if no branch sets them, so an unset alphabet leaves
            // every label untouched.
            string percentText = "";
            int score = 0;
            int colorIndex = 0;
            InitializeComponent();

            if (Hiragana.hiragana)
            {
                Alphabet.Text = "hiragana";
                JapanSyllable.Text = MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].JapanSyllable;
                EngSyllable.Text = "-" + MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].EngSyllable.ToLower() + "-";

                // Counts of 1000 or more are shown as "999+", and totals of 10000 or more as
                // "9999+", so the labels keep a fixed width.
                if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount < 1000)
                {
                    Correct.Text = MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount.ToString();
                }
                else
                {
                    Correct.Text = "999+";
                }

                if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].FalseCount < 1000)
                {
                    Uncorrect.Text = MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].FalseCount.ToString();
                }
                else
                {
                    Uncorrect.Text = "999+";
                }

                if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TotalCount < 10000)
                {
                    All.Text = "all " + MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TotalCount.ToString();
                }
                else
                {
                    All.Text = "all 9999+";
                }

                // The score weights correct answers by which count is larger and is truncated to
                // an int. For example, with 20 correct and 5 wrong, 20 * 1.3 = 26, so the colour
                // index is 5. With 10 correct and 20 wrong, 10 * 0.7 = 7, so the colour index is
                // 1. With 8 correct and 8 wrong, the score is 8.
                if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount > MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].FalseCount)
                {
                    score = (int)(MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount * 1.3);
                    percentText = score.ToString();
                    colorIndex = score / 5;
                }
                else if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount < MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].FalseCount)
                {
                    score = (int)(MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount * 0.7);
                    colorIndex = score / 5;
                    percentText = score.ToString();
                }
                else if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount == MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].FalseCount)
                {
                    score = MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TrueCount;
                    colorIndex = score / 5;
                    percentText = score.ToString();
                }
                else if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TotalCount == 0)
                {
                    colorIndex = 0;
                    percentText = "0";
                }

                // The cap keeps the text at 100 and the colour index at 19. For example, 77
                // correct against fewer wrong gives (int)100.1 = 100, which is capped here. Below
                // the cap, a score of 99 gives 99 / 5 = 19, so stackColors is read at indexes 0
                // through 19.
                if (score >= 100)
                {
                    percentText = "100";
                    colorIndex = 19;
                }

                Percent.Text = percentText + "%";

                // A syllable that was never answered gets a white stroke instead of a colour from
                // the table.
                if (MainPage.listWhthAllElementsHiragana[Hiragana.indexHiragana].TotalCount != 0)
                {
                    Triangle.Stroke = new SolidColorBrush(Color.FromHex(MainPage.stackColors[colorIndex]));
                }
                else
                {
                    Triangle.Stroke = new SolidColorBrush(Color.FromHex("#FFFFFF"));
                }

                // Clearing the static flag means the next page that opens needs a caller to set a
                // flag again before it shows anything.
                Hiragana.hiragana = false;
            }
            else if (Katakana.katakana)
            {
                Alphabet.Text = "katakana";
                JapanSyllable.Text = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].JapanSyllable;
                EngSyllable.Text = "-" + MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].EngSyllable.ToLower() + "-";
                // Unlike the hiragana branch, these labels are first set to the raw counts. The
                // capped versions below then overwrite them.
                Correct.Text = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount.ToString();
                Uncorrect.Text = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount.ToString();
                All.Text = "all " + MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TotalCount.ToString();

                if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount < 1000)
                {
                    Correct.Text = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount.ToString();
                }
                else
                {
                    Correct.Text = "999+";
                }

                if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount < 1000)
                {
                    Uncorrect.Text = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount.ToString();
                }
                else
                {
                    Uncorrect.Text = "999+";
                }

                if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TotalCount < 10000)
                {
                    All.Text = "all " + MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TotalCount.ToString();
                }
                else
                {
                    All.Text = "all 9999+";
                }

                if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount > MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount)
                {
                    score = (int)(MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount * 1.3);
                    percentText = score.ToString();
                    colorIndex = score / 5;
                }
                else if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount < MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount)
                {
                    score = (int)(MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount * 0.7);
                    colorIndex = score / 5;
                    percentText = score.ToString();
                }
                else if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount == MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].FalseCount)
                {
                    score = MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TrueCount;
                    colorIndex = score / 5;
                    percentText = score.ToString();
                }
                else if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TotalCount == 0)
                {
                    colorIndex = 0;
                    percentText = "0";
                }

                if (score >= 100)
                {
                    percentText = "100";
                    colorIndex = 19;
                }

                Percent.Text = percentText + "%";

                if (MainPage.listWhthAllElementsKatakana[Katakana.indexKatakana].TotalCount != 0)
                {
                    Triangle.Stroke = new SolidColorBrush(Color.FromHex(MainPage.stackColors[colorIndex]));
                }
                else
                {
                    Triangle.Stroke = new SolidColorBrush(Color.FromHex("#FFFFFF"));
                }

                Katakana.katakana = false;
            }
        }

        /// <summary>
        /// The whole reset runs only when the user answers "Yes". The popup closes after the
        /// database reset, the list reload and the button recolour have all finished.
        /// </summary>
        private async void ButtonResetClickedAsync(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert", "Do you really want to reset your progress?", "Yes", "No"))
            {
                if (switchToButtonResetHiragana)
                {
                    // The database call receives the list index plus one, while the list itself is
                    // read by the plain index.
                    await App.Database.ResetSyllableHiragana(Hiragana.indexHiragana + 1);
                    // The whole list is reloaded from the database, so later pages read the reset
                    // counts rather than the old ones kept in memory.
                    MainPage.listWhthAllElementsHiragana = new List<DbTables>(await App.Database.GetAllFromTablesHiragana());
                    // ChangeColor picks its branch from this same field, so the field must stay
                    // true until this call finishes. That is why it is cleared only on the next
                    // line.
                    await ChangeColor(Hiragana.indexHiragana);
                    switchToButtonResetHiragana = false;
                }
                else if (switchToButtonResetKatakana)
                {
                    await App.Database.ResetSyllableKatakana(Katakana.indexKatakana + 1);
                    MainPage.listWhthAllElementsKatakana = new List<DbTables>(await App.Database.GetAllFromTablesKatakana());
                    await ChangeColor(Katakana.indexKatakana);
                    switchToButtonResetKatakana = false;
                }
                await Navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// The popup is dismissed without awaiting the returned task.
        /// </summary>
        private void ButtonBackClicked(object sender, EventArgs e) => Navigation.PopPopupAsync();

        /// <summary>
        /// Walks the same grid layout the alphabet pages use and counts syllable buttons in order,
        /// turning the text of the button whose count equals id white. The buttons array is indexed
        /// column first, then row.
        /// </summary>
        public async Task ChangeColor(int id)
        {
            if (switchToButtonResetHiragana)
            {
                int position = 0;
                // Rows go 1, 4, 7 and so on up to 88. Rows up to 53 use columns 3 to 7. Later rows
                // use only columns 2, 4 and 6.
                for (int row = 1; row < 91; row += 3)
                {
                    if (row <= 53)
                    {
                        for (int column = 3; column < 8; column++)
                        {
                            // The key is the row number followed by the column number. For
                            // example, row 4 and column 5 give "45". This is the form looked up in
                            // the exclusion list.
                            string key = string.Format("{0}{1}", row, column);

                            // Excluded cells and rows 34 and 52 are skipped without advancing
                            // position, so position counts only real syllable buttons.
                            if (!Hiragana.exclusionOfbuttons.Contains(key) && row != 34 && row != 52)
                            {
                                if (position == id)
                                {
                                    Hiragana.buttonsHiragana[column, row].TextColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                                }
                                // position advances for every counted cell, even after the match, so
                                // id must be below the total count or nothing is recoloured.
                                position++;
                            }
                        }
                    }
                    else
                    {
                        // Rows after 53 have no exclusions, so every one of their three cells
                        // advances position.
                        for (int column = 2; column < 8; column += 2)
                        {
                            if (position == id)
                            {
                                Hiragana.buttonsHiragana[column, row].TextColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                            }
                            position++;
                        }
                    }

                }
            }
            else if (switchToButtonResetKatakana)
            {
                int position = 0;
                for (int row = 1; row < 91; row += 3)
                {
                    if (row <= 53)
                    {
                        for (int column = 3; column < 8; column++)
                        {
                            string key = string.Format("{0}{1}", row, column);

                            // The katakana walk reuses the hiragana exclusion list and the same
                            // skipped rows, so both grids are counted the same way.
                            if (!Hiragana.exclusionOfbuttons.Contains(key) && row != 34 && row != 52)
                            {
                                if (position == id)
                                {
                                    // Only the katakana button array is changed here. The position
                                    // count matches the hiragana branch, so the same id picks the
                                    // same grid cell.
                                    Katakana.buttonsKatakana[column, row].TextColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                                }
                                position++;
                            }
                        }
                    }
                    else
                    {
                        // These later rows mirror the hiragana branch: three cells per row, each
                        // counted whether or not it matches id.
                        for (int column = 2; column < 8; column += 2)
                        {
                            if (position == id)
                            {
                                Katakana.buttonsKatakana[column, row].TextColor = Xamarin.Forms.Color.FromHex("#FFFFFF");
                            }
                            position++;
                        }
                    }
                }
            }
        }
    }
}
