/*
 * Builds a scrollable hiragana chart page in code. The chart is a grid of syllable buttons with
 * romaji labels beneath them, filled in order from MainPage.listWhthAllElementsHiragana, plus row
 * checkboxes, row and column headers and three block toggles. Ticking a row adds its syllables' Id
 * strings to the static listHiraganaAllSyllable, and OnAppearing shows the Next button once that
 * list and Katakana.listKatakanaAllSyllable hold four or more entries together. Tapping a syllable
 * records its list position and opens InformationSyllablePage as a popup, while Next opens
 * ChoosePage. Every loop over the chart must skip rows and cells exactly as the constructor does,
 * because a running counter, not the grid position, indexes the syllable list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Hiragana : ContentPage
    {

        /// <summary>
        /// Static, so the selection outlives any single Hiragana page and is counted together with
        /// Katakana.listKatakanaAllSyllable to decide whether Next is offered. It holds Id values
        /// as strings, which OnCheckBoxCheckedChanged adds and removes.
        /// </summary>
        public static List<string> listHiraganaAllSyllable = new List<string>();
        /// <summary>
        /// Upper-chart cells that get no button, written as the row number followed by the column
        /// digit: "224" is row 22, column 4, and "313" is row 31, column 3. Every button loop
        /// consults this list, so editing it changes how many syllable entries are consumed and
        /// shifts every later index.
        /// </summary>
        public static List<string> exclusionOfbuttons = new List<string>{
            "224",
            "226",
            "284",
            "285",
            "286",
            "313",
            "314",
            "316",
            "317",
        };
        /// <summary>
        /// The same cells one row lower, for the romaji labels: "234" sits under the cell excluded
        /// by "224". It must stay in step with exclusionOfbuttons so each label reads the same list
        /// entry as the button above it.
        /// </summary>
        public static List<string> exclusionOflabels = new List<string>{
            "234",
            "236",
            "294",
            "295",
            "296",
            "323",
            "324",
            "326",
            "327",
        };

        /// <summary>
        /// Set by OnButtonClicked to the tapped syllable's position in
        /// MainPage.listWhthAllElementsHiragana, not to its Id.
        /// </summary>
        public static int indexHiragana;



        /// <summary>
        /// Static and replaced in each constructor; OnAppearing and ButtonNext_Clicked work on
        /// whichever instance is stored here.
        /// </summary>
        public static Button NextButtonHiragana = new Button();

        /// <summary>
        /// Set to true whenever a syllable is tapped; nothing in this class sets it back to false.
        /// </summary>
        public static bool hiragana = false;
        /// <summary>
        /// Scratch value for OnAppearing: the MainPage.stackColors index computed for one syllable,
        /// capped at 19.
        /// </summary>
        public int colorIndex;

        /// <summary>
        /// Indexed [column, row]; romaji labels sit on rows 2 to 89.
        /// </summary>
        Label[,] labelsHiragana = new Label[8, 92];

        /// <summary>
        /// Indexed [column, row] with buttons on rows 1 to 88 in steps of 3. Excluded cells and
        /// rows 34 and 52 stay null, which is why every loop repeats the constructor's skips before
        /// touching an element. Static, so each new page overwrites the entries.
        /// </summary>
        public static Button[,] buttonsHiragana = new Button[8, 91];

        /// <summary>
        /// Indexed by grid row (1, 4, ..., 88), not by position. Entries for rows 34 and 52, and
        /// for rows that are not one more than a multiple of 3, stay null.
        /// </summary>
        CheckBox[] checkBoxHiragana = new CheckBox[91];

        /// <summary>
        /// Holds row headers in column 1, column headers on rows 0 and 35 (columns 3 to 7), and
        /// three headers on row 53 (columns 2, 4, 6).
        /// </summary>
        Label[,] specialLabelsHiragana = new Label[8, 92];

        /// <summary>
        /// One toggle per block, placed in column 0 on rows 0, 35 and 53.
        /// </summary>
        Button[] selectButtonHiragana = new Button[3];

        /// <summary>
        /// Cells are placed by row and column number, so the row definitions below decide where
        /// each kind of element lands and what every later loop must skip.
        /// </summary>
        public Hiragana()
        {

            InitializeComponent();

            BackgroundColor = Color.FromHex("#2D2C2C");

            Grid HiraganaMainGrid = new Grid();


            //2 для боковых, для row и 8 для каждого гласного.
            for (int i = 0; i < 8; i++)
            {
                // Column 0 holds checkboxes and toggles, and column 1 the row headers. Columns 1
                // and 2 are half as wide as the rest. Columns 3 to 7 take one syllable each in the
                // upper blocks, while the lower block gives each syllable a pair of columns: 2–3,
                // 4–5 or 6–7.
                if(i == 1 || i == 2)
                {
                    HiraganaMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
                }
                else
                {
                    HiraganaMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
                }
            }

            
            //row for checkbox

            HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
            // Rows 0 to 2: row 0 carries the first column headers and toggle, row 1 the first
            // syllable buttons, and row 2 their 20-unit label row.
            HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
            HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20, GridUnitType.Absolute) });


            // Ten spacer/button/label triples fill rows 3 to 32. Buttons land on rows 4, 7, ...,
            // 31 and labels on 5, 8, ..., 32, so every button row is one more than a multiple of
            // 3.
            for (int i = 0; i< 10; i++)
            {
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) });
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });
            }


            // Number of triples in the first lower block; it is raised to 12 after the first pass.
            int n = 5;

            // Each pass adds a 40-unit title row, a 5-unit spacer and a 50-unit header row, then n
            // triples. Pass one gives rows 33 (title), 34 and 35 (headers), then 36 to 50 with
            // buttons on 37 to 49. Pass two gives rows 51, 52 and 53, then 54 to 89 with buttons
            // on 55 to 88, for 90 rows in all. Rows 34 and 52 fall on the button rhythm but are
            // spacers, so the loops skip them.
            for (int k = 0; k < 2; k++)
            {
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) });
                HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

                for (int i = 0; i < n; i++)
                {
                    HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) });
                    HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });
                    HiraganaMainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) });
                }
                n = 12;
           


            }

            // Outer 2×2 grid with columns in a 2:1 ratio and rows in a 10:1 ratio. The scroll view
            // covers all four cells, and the Next button takes the bottom-right cell on top of it.
            Grid HiraganaNextGrid = new Grid { Padding = 0, RowSpacing = 0, ColumnSpacing = 0 };
            HiraganaNextGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            HiraganaNextGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            HiraganaNextGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            HiraganaNextGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


            string str = "";
            // count is the running index into MainPage.listWhthAllElementsHiragana and advances
            // only when a button is actually created.
            int count = 0;

            // Rows 1 to 31 give 11 rows of 5 cells minus 9 exclusions, which is 46 buttons, and
            // rows 37 to 49 give 5 rows of 5, which is 25. Rows 55 to 88 give 12 rows of 3, which
            // is 36. That reads 107 entries, indices 0 to 106.
            for (int i = 1; i < 91; i+=3)
            {
                if(i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        str = $"{i}{j}";
                        if (!exclusionOfbuttons.Contains(str))
                        {
                            if (i != 34 && i != 52)
                            {
                                
                                buttonsHiragana[j, i] = new Button();
                                //буквы
                                HiraganaMainGrid.Children.Add(buttonsHiragana[j, i], j, i);
                                buttonsHiragana[j, i].Text = MainPage.listWhthAllElementsHiragana[count].JapanSyllable;
                                buttonsHiragana[j, i].Style = (Style)Resources["labelStyle"];

                                // A per-iteration copy is needed because the lambda would
                                // otherwise capture count itself, and every button would report
                                // count's final value.
                                int id = count;

                                buttonsHiragana[j, i].Clicked += (object sender2, EventArgs e2) => { OnButtonClicked(sender2, e2, id); };
                                count++;
                            }


                        }
                    }
                }

                                
                else
                {
                    // Lower block: three buttons per row at columns 2, 4 and 6, each spanning two
                    // columns.
                    for (int j = 2; j < 8; j+= 2)
                    {
                        buttonsHiragana[j, i] = new Button();
                        //буквы
                        HiraganaMainGrid.Children.Add(buttonsHiragana[j, i], j, i);
                        Grid.SetColumnSpan(buttonsHiragana[j, i], 2);
                        buttonsHiragana[j, i].Text = MainPage.listWhthAllElementsHiragana[count].JapanSyllable;
                        buttonsHiragana[j, i].Style = (Style)Resources["labelStyle"];


                        int id = count;
                        buttonsHiragana[j, i].Clicked += (object sender2, EventArgs e2) => { OnButtonClicked(sender2, e2, id); };
                        count++;
                        
                    }
                }

                
            }

            //labels

            str = "";
            // Labels walk the same cells one row lower with count restarted at 0, so each label
            // shows the EngSyllable of the entry whose JapanSyllable is on the button above it.
            count = 0;

            for (int i = 2; i < 92; i += 3)
            {
                if (i <= 54)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        str = $"{i}{j}";
                        if (!exclusionOflabels.Contains(str))
                        {
                            // Rows 35 and 53 are the header rows, one below the spacers 34 and 52.
                            if (i != 35 && i != 53)
                            {
                                
                                labelsHiragana[j, i] = new Label();
                                //буквы
                                HiraganaMainGrid.Children.Add(labelsHiragana[j, i], j, i);
                                labelsHiragana[j, i].Text = MainPage.listWhthAllElementsHiragana[count].EngSyllable;
                                labelsHiragana[j, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                                labelsHiragana[j, i].Style = (Style)Resources["labelStyleLil"];
                                count++;
                            }

                        }
                    }
                }

                else
                {
                    for (int j = 2; j < 8; j += 2)
                    {
                        labelsHiragana[j, i] = new Label();
                        //буквы
                        HiraganaMainGrid.Children.Add(labelsHiragana[j, i], j, i);
                        Grid.SetColumnSpan(labelsHiragana[j, i], 2);
                        labelsHiragana[j, i].Text = MainPage.listWhthAllElementsHiragana[count].EngSyllable;
                        labelsHiragana[j, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                        labelsHiragana[j, i].Style = (Style)Resources["labelStyleLil"];
                        count++;
                    }
                }


            }

            //checkbox
            for (int i = 1; i < 91; i+=3)
            {
                // Only rows that carry syllables get a checkbox, which makes 28 in all.
                switch (i)
                {
                    case 34    :  continue;
                    case 52     : continue;
                }

                // Stored under its grid row number, so the toggle and change handlers reach a
                // row's box through the row itself.
                checkBoxHiragana[i] = new CheckBox();
                HiraganaMainGrid.Children.Add(checkBoxHiragana[i], 0, i);
                checkBoxHiragana[i].CheckedChanged += OnCheckBoxCheckedChanged;
                checkBoxHiragana[i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                checkBoxHiragana[i].Color = Color.FromHex("#ffffff");
            }



            // Special labels

            int y = 5;

            // Row headers in column 1, read from MainPage.stackSpecialSymbol starting at index 5.
            // The 28 rows use indices 5 to 32.
            for (int i = 1; i < 91; i += 3)
            {
                switch (i)
                {
                    case 34: continue;
                    case 52: continue;
                }
                specialLabelsHiragana[1, i] = new Label();
                specialLabelsHiragana[1, i].Text = MainPage.stackSpecialSymbol[y];
                HiraganaMainGrid.Children.Add(specialLabelsHiragana[1, i], 1, i);
                // Above row 50, column 2 is empty, so the header can widen into it; from row 55
                // on, column 2 holds the first syllable.
                if (i < 50)
                {
                    Grid.SetColumnSpan(specialLabelsHiragana[1, i], 2);
                }
                specialLabelsHiragana[1, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                specialLabelsHiragana[1, i].VerticalOptions = LayoutOptions.CenterAndExpand;
                specialLabelsHiragana[1, i].Style = (Style)Resources["labelStyle1"];
                y++;
            }

            //vowel labels

            count = 0;
            // Runs only for rows 0 and 35, because the next value, 70, ends the loop. Both rows
            // get the same five headers, stackSpecialSymbol indices 0 to 4, over columns 3 to 7.
            for(int i = 0; i < 36; i += 35)
            {
                for (int j = 3; j < 8; j++)
                {
                    specialLabelsHiragana[j, i] = new Label();
                    specialLabelsHiragana[j, i].Text = MainPage.stackSpecialSymbol[count];
                    specialLabelsHiragana[j, i].Style = (Style)Resources["labelStyle1"];
                    HiraganaMainGrid.Children.Add(specialLabelsHiragana[j, i], j, i);
                    specialLabelsHiragana[j, i].VerticalOptions = LayoutOptions.CenterAndExpand;
                    count++;
                }
                count = 0;
            }
            
            // None

            count = 33;
            // Headers for the lower block's three two-column cells on row 53, taken from
            // stackSpecialSymbol indices 33 to 35, right after the row headers.
            for(int i = 2; i < 7; i += 2)
            {
                int j = 53;
                specialLabelsHiragana[i, j] = new Label();
                specialLabelsHiragana[i, j].Text = MainPage.stackSpecialSymbol[count];
                specialLabelsHiragana[i, j].Style = (Style)Resources["labelStyle1"];
                HiraganaMainGrid.Children.Add(specialLabelsHiragana[i, j], i, j);
                Grid.SetColumnSpan(specialLabelsHiragana[i, j], 2);
                specialLabelsHiragana[i, j].VerticalOptions = LayoutOptions.CenterAndExpand;
                count++;
            }

            //Label голосовых гласных

            var labelDakuonHandakuon = new Label
            {
                Text = " dakuon & handakuon",
                TextColor = Color.FromHex("#6B6A6A"),
                FontSize = 20,
                BackgroundColor = Color.FromHex("#3C3A38"),
                FontFamily = "DGothic"

            };


            var labelJoon = new Label
            {
                Text = "  jóon",
                TextColor = Color.FromHex("#6B6A6A"),
                FontSize = 20,
                BackgroundColor = Color.FromHex("#3C3A38"),
                FontFamily = "DGothic"

            };
            // Title bars sit on the 40-unit rows 33 and 51 and span all 8 columns.
            HiraganaMainGrid.Children.Add(labelDakuonHandakuon, 0, 33);
            Grid.SetColumnSpan(labelDakuonHandakuon, 8);
            HiraganaMainGrid.Children.Add(labelJoon, 0, 51);
            Grid.SetColumnSpan(labelJoon, 8);



            //kнопочки Select all/deselect all
            int row = 0;
            // row runs 0, then 35, then 70, which is reset to 53, so each toggle lands in the
            // header row of its block.
            for (int i = 0; i < 3; i++)
            {
                if(row > 50)
                {
                    row = 53;
                }
                selectButtonHiragana[i] = new Button();
                selectButtonHiragana[i].Style = (Style)Resources["buttonSelect"];
                
                // A copy, so each lambda keeps its own block number.
                int id = i;
                selectButtonHiragana[i].Clicked += (object sender2, EventArgs e2) => { selectButtonHiraganaClicked(sender2, e2, id); };
                HiraganaMainGrid.Children.Add(selectButtonHiragana[i], 0, row);
                row += 35;
            }


            //Ultraimportantest ScrollView EVER

            ScrollView scrollView = new ScrollView { Content = HiraganaMainGrid };

            //next button 
            // A new button for each page, so the static field never carries an older page's handler.
            NextButtonHiragana = new Button();
            NextButtonHiragana.FontFamily = "CarmenSans";
            NextButtonHiragana.BorderWidth = 5;
            NextButtonHiragana.BackgroundColor = Color.Transparent;
            NextButtonHiragana.BorderColor = Color.Transparent;
            NextButtonHiragana.TextColor = Color.Transparent;
            // Starts hidden and disabled; OnAppearing reveals it once enough syllables are
            // selected.
            NextButtonHiragana.IsEnabled = false;

            NextButtonHiragana.Clicked += ButtonNext_Clicked;
            NextButtonHiragana.FontSize = 25;


            HiraganaNextGrid.Children.Add(scrollView, 0,0);
            HiraganaNextGrid.Children.Add(NextButtonHiragana, 1,1);
            // Spanning both rows and both columns lets the scroll view fill the page while the
            // Next button overlays its lower-right corner.
            Grid.SetRowSpan(scrollView, 2);
            Grid.SetColumnSpan(scrollView, 2);

            Content = HiraganaNextGrid;

        }

        //выделение все или не выделять ничего (кнопочки)
        private void selectButtonHiraganaClicked(object sender2, EventArgs e2, int id)
        {
            // id picks the block: 0 covers lines at rows 1–31, 1 covers rows 37–49, 2 covers rows
            // 55–88. count moves in step with i and indexes the checkbox array directly. Every box
            // is ticked, or cleared when all of them were ticked already. Every change fires
            // OnCheckBoxCheckedChanged, which rescans the whole table.
            int count = 1;
            // end is exclusive, and the boundaries fall on rows 34 and 52, so the scan reads only
            // rows that have a checkbox.
            int end = 34;
            switch (id)
            {
                case 0: break;
                case 1: count = 37; end = 52; break;
                case 2: count = 55; end = 91; break;
            }
            // Any unticked box in the block clears allChecked. A block that is partly ticked
            // therefore becomes fully ticked, and only a fully ticked block is cleared.
            bool allChecked = true;
            for (int i = count; i < end; i += 3)
            {
                if (!checkBoxHiragana[i].IsChecked)
                {
                    allChecked = false;
                }
            }
            switch (id)
            {
                case 0:
                    // With a bound of 37, i reaches 34. That pass is skipped without advancing
                    // count, so exactly 11 boxes, rows 1 to 31, are set.
                    for (int i = 1; i < 37; i += 3)
                    {
                        switch(i)
                        {
                            case 34: continue;
                            case 52: continue;

                        }
                        if (allChecked)
                        {
                            checkBoxHiragana[count].IsChecked = false;
                        }
                        else
                        {
                            checkBoxHiragana[count].IsChecked = true;
                        }

                        count += 3;
                    }
                    break;
                case 1:
                    // Five passes, boxes on rows 37 to 49.
                    for (int i = 37; i < 52; i += 3)
                    {
                        switch (i)
                        {
                            case 34: continue;
                            case 52: continue;

                        }
                        if (allChecked)
                        {
                            checkBoxHiragana[count].IsChecked = false;
                        }
                        else
                        {
                            checkBoxHiragana[count].IsChecked = true;
                        }

                        count += 3;
                    }
                    break;
                case 2:
                    // Twelve passes, boxes on rows 55 to 88.
                    for (int i = 55; i < 91; i += 3)
                    {
                        switch (i)
                        {
                            case 34: continue;
                            case 52: continue;

                        }
                        if (allChecked)
                        {
                            checkBoxHiragana[count].IsChecked = false;
                        }
                        else
                        {
                            checkBoxHiragana[count].IsChecked = true;
                        }

                        count += 3;
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Runs when the page shows, and is also called directly by OnButtonClicked and
        /// OnCheckBoxCheckedChanged. It sets the Next button's state, re-enables every syllable
        /// button and recolors each one from its answer counts.
        /// </summary>
        protected override void OnAppearing()
        {

          
            //next IsEnable
            if (Katakana.NextButtonKatakana.IsEnabled || listHiraganaAllSyllable.Count > 0)
            {
                // Four selections across both charts are enough; for example, 3 hiragana and 1
                // katakana make 4. The outer test passes when the katakana Next button is enabled
                // or this list is non-empty; with neither, the button is hidden without counting.
                if (listHiraganaAllSyllable.Count + Katakana.listKatakanaAllSyllable.Count >= 4)
                {
                    NextButtonHiragana.Text = "NEXT";
                    NextButtonHiragana.BackgroundColor = Color.FromHex("#2D2C2C");
                    NextButtonHiragana.BorderColor = Color.FromHex("#FFFFFF");
                    NextButtonHiragana.TextColor = Color.FromHex("#FF5F5F");
                    NextButtonHiragana.IsEnabled = true;
                }
                else
                {
                    // Empty text and transparent colours, together with IsEnabled false, make the
                    // button invisible and inert while it keeps its cell.
                    NextButtonHiragana.Text = "";
                    NextButtonHiragana.BackgroundColor = Color.Transparent;
                    NextButtonHiragana.BorderColor = Color.Transparent;
                    NextButtonHiragana.TextColor = Color.Transparent;
                    NextButtonHiragana.IsEnabled = false;
                }
            }
            else
            {
                NextButtonHiragana.Text = "";
                NextButtonHiragana.BackgroundColor = Color.Transparent;
                NextButtonHiragana.BorderColor = Color.Transparent;
                NextButtonHiragana.TextColor = Color.Transparent;
                NextButtonHiragana.IsEnabled = false;
            }
            //Buttons IsEnable After Back
            for (int i = 1; i < 91; i += 3)
            {
                // Same skips as the constructor, so only cells that hold a button are touched; the
                // others are null.
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string str = $"{i}{j}";
                        if (!exclusionOfbuttons.Contains(str))
                        {
                            if (i != 34 && i != 52)
                            {
                                buttonsHiragana[j, i].IsEnabled = true;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 2; j < 8; j += 2)
                    {
                        buttonsHiragana[j, i].IsEnabled = true;
                    }
                }
            }

            // A fresh count that advances once per created button, pairing each button with its
            // list entry in construction order.
            int count = 0;
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string str = $"{i}{j}";
                        if (!exclusionOfbuttons.Contains(str))
                        {
                            if (i != 34 && i != 52)
                            {
                                // The cast applies to the product, then integer division follows.
                                // With TrueCount 10 and FalseCount 2, (int)13 / 5 gives 2. When
                                // wrong answers outnumber right ones, the factor is 0.7: TrueCount
                                // 10 and FalseCount 20 give 7 / 5 = 1. Equal counts give TrueCount
                                // / 5.
                                if (MainPage.listWhthAllElementsHiragana[count].TrueCount > MainPage.listWhthAllElementsHiragana[count].FalseCount)
                                {
                                    colorIndex = (int)(MainPage.listWhthAllElementsHiragana[count].TrueCount * 1.3) / 5;
                                }
                                else if (MainPage.listWhthAllElementsHiragana[count].TrueCount < MainPage.listWhthAllElementsHiragana[count].FalseCount)
                                {
                                    colorIndex = (int)(MainPage.listWhthAllElementsHiragana[count].TrueCount * 0.7) / 5;
                                }
                                else if (MainPage.listWhthAllElementsHiragana[count].TrueCount == MainPage.listWhthAllElementsHiragana[count].FalseCount)
                                {
                                    colorIndex = MainPage.listWhthAllElementsHiragana[count].TrueCount / 5;
                                }
                                // Caps the index at 19. With more right answers than wrong ones,
                                // the cap applies from TrueCount 77 on, since (int)100.1 / 5 = 20.
                                if (colorIndex >= 20)
                                {
                                    colorIndex = 19;
                                }
                                // A syllable with TotalCount 0 stays white whatever colorIndex
                                // holds.
                                if (MainPage.listWhthAllElementsHiragana[count].TotalCount != 0)
                                {
                                    buttonsHiragana[j, i].TextColor = Color.FromHex(MainPage.stackColors[colorIndex]);
                                }
                                else
                                {
                                    buttonsHiragana[j, i].TextColor = Color.FromHex("#FFFFFF");
                                }
                                count++;
                            }
                        }
                    }
                }
                else
                {
                    // Same colouring for the 36 lower syllables, list indices 71 to 106.
                    for (int j = 2; j < 8; j += 2)
                    {
                        if (MainPage.listWhthAllElementsHiragana[count].TrueCount > MainPage.listWhthAllElementsHiragana[count].FalseCount)
                        {
                            colorIndex = (int)(MainPage.listWhthAllElementsHiragana[count].TrueCount * 1.3) / 5;
                        }
                        else if (MainPage.listWhthAllElementsHiragana[count].TrueCount < MainPage.listWhthAllElementsHiragana[count].FalseCount)
                        {
                            colorIndex = (int)(MainPage.listWhthAllElementsHiragana[count].TrueCount * 0.7) / 5;
                        }
                        else if (MainPage.listWhthAllElementsHiragana[count].TrueCount == MainPage.listWhthAllElementsHiragana[count].FalseCount)
                        {
                            colorIndex = MainPage.listWhthAllElementsHiragana[count].TrueCount / 5;
                        }
                        if (colorIndex >= 20)
                        {
                            colorIndex = 19;
                        }
                        if (MainPage.listWhthAllElementsHiragana[count].TotalCount != 0)
                        {
                            buttonsHiragana[j, i].TextColor = Color.FromHex(MainPage.stackColors[colorIndex]);
                        }
                        else
                        {
                            buttonsHiragana[j, i].TextColor = Color.FromHex("#FFFFFF");
                        }
                        count++;
                    }
                }

                


            }



            base.OnAppearing();


        }

        /// <summary>
        /// id is the syllable's list index, captured per button in the constructor.
        /// </summary>
        async void OnButtonClicked(object sender, EventArgs e, int id)
        {
            
            // Both statics are set before the popup page is created.
            hiragana = true;
            indexHiragana = id;


            // Disables every syllable button while the popup push is pending, so further taps
            // cannot start another push.
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string str = $"{i}{j}";
                        if (!exclusionOfbuttons.Contains(str))
                        {
                            if (i != 34 && i != 52)
                            {
                                buttonsHiragana[j, i].IsEnabled = false;
                            }
                        }
                    }
                }
                else
                {
                    for (int j = 2; j < 8; j += 2)
                    {
                        buttonsHiragana[j, i].IsEnabled = false;
                    }
                }
            }

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new InformationSyllablePage(), true);

            // Once the awaited push returns, this re-enables the buttons and refreshes colours and
            // the Next button.
            OnAppearing();
          
        }

        async void ButtonNext_Clicked(object sender, EventArgs e)
        {
            // Needs four ids across both charts, the count on which OnAppearing shows the button.
            if (listHiraganaAllSyllable.Count() + Katakana.listKatakanaAllSyllable.Count() > 3)
            {
                // Disabled before navigating so repeated taps cannot push ChoosePage twice.
                // OnAppearing re-enables the buttons and re-checks Next when this page shows
                // again.
                NextButtonHiragana.IsEnabled = false;
                //Buttons IsEnable false before go
                for (int i = 1; i < 91; i += 3)
                {
                    if (i <= 53)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            string str = $"{i}{j}";
                            if (!exclusionOfbuttons.Contains(str))
                            {
                                if (i != 34 && i != 52)
                                {
                                    buttonsHiragana[j, i].IsEnabled = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 2; j < 8; j += 2)
                        {
                            buttonsHiragana[j, i].IsEnabled = false;
                        }
                    }
                }





                await Navigation.PushAsync(new ChoosePage());
                
            }
        }

        /// <summary>
        /// Ignores which box changed and rescans every row, rebuilding scale, colours and list
        /// membership from all the boxes together.
        /// </summary>
        void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // count follows the constructor's order and advances for every syllable in both ticked
            // and unticked rows, so it stays aligned with the list.
            int count = 0;

            for (int i = 1; i < 91; i += 3)
            {
                switch (i)
                {
                    case 34: continue;
                    case 52: continue;
                }

                // Ticked row: its header turns grey, its buttons grow to scale 1.5 and its box
                // turns red.
                if (checkBoxHiragana[i].IsChecked)
                {
                    specialLabelsHiragana[1, i].TextColor = Color.FromHex("#6B6A6A");
                    if (i <= 53)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            string str = $"{i}{j}";
                            if (!exclusionOfbuttons.Contains(str))
                            {
                                if (i != 34)
                                {
                                    buttonsHiragana[j, i].Scale = 1.5;
                                    checkBoxHiragana[i].Color = Color.FromHex("#ff5f5f");
                                    // Before each add, the lookup uses count + 1 as text, while
                                    // the string added is the element's own Id. count < 107 bounds
                                    // the index to the 107 syllables built.
                                    int expectedId = count + 1;
                                    if (!listHiraganaAllSyllable.Contains(expectedId.ToString()))
                                    {

                                        if (count < 107)
                                        {
                                            listHiraganaAllSyllable.Add(MainPage.listWhthAllElementsHiragana[count].Id.ToString());
                                            
                                        }
                                    }
                                    count++;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 2; j < 8; j += 2)
                        {
                            buttonsHiragana[j, i].Scale = 1.5;
                            checkBoxHiragana[i].Color = Color.FromHex("#ff5f5f");
                            int expectedId = count + 1;
                            if (!listHiraganaAllSyllable.Contains(expectedId.ToString()))
                            {

                                if (count < 107)
                                {
                                    listHiraganaAllSyllable.Add(MainPage.listWhthAllElementsHiragana[count].Id.ToString());
                                }
                            }
                            count++;
                        }
                    }
                    
                }
                else
                {
                    // Unticked row: its header turns red, its buttons return to scale 1 and its
                    // box turns white. The same count + 1 lookup decides whether the element's Id
                    // string is removed.
                    specialLabelsHiragana[1, i].TextColor = Color.FromHex("#ff5f5f");
                    if (i <= 53)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            string str = $"{i}{j}";
                            if (!exclusionOfbuttons.Contains(str))
                            {
                                if (i != 34)
                                {
                                    buttonsHiragana[j, i].Scale = 1;
                                    checkBoxHiragana[i].Color = Color.FromHex("#ffffff");
                                    
                                    int expectedId = count + 1;
                                    if (listHiraganaAllSyllable.Contains(expectedId.ToString()))
                                    {
                                        if (count < 107)
                                        {
                                            listHiraganaAllSyllable.Remove(MainPage.listWhthAllElementsHiragana[count].Id.ToString());
                                        }
                                    }
                                    count++;
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 2; j < 8; j += 2)
                        {
                            
                            buttonsHiragana[j, i].Scale = 1;
                            checkBoxHiragana[i].Color = Color.FromHex("#ffffff");
                            int expectedId = count + 1;
                            if (listHiraganaAllSyllable.Contains(expectedId.ToString()))
                            {
                                if (count < 107)
                                {
                                    listHiraganaAllSyllable.Remove(MainPage.listWhthAllElementsHiragana[count].Id.ToString());
                                }
                            }
                            count++;
                        }
                    }
                    
                }
                
            }
            // Reapplies the four-selection rule for Next to the new list size, and also re-enables
            // and recolors the buttons.
            OnAppearing();
            
    
        }
    }
}
