/*
 * Builds a scrollable chart of katakana syllables in which each syllable is a button in a fixed
 * grid cell, its romanized reading sits in a label one row below, and each chart row has a
 * checkbox in column 0 that adds or removes that row's syllables from a shared static selection
 * list. Buttons and labels are filled in row-major order from
 * MainPage.listWhthAllElementsKatakana. Every later pass (enabling, colouring, selecting) walks
 * the cells with the same loops and skip rules, so its running counter lands on the same list
 * entry. OnAppearing is the common refresh: the framework calls it when the page shows, and the
 * checkbox and syllable handlers call it directly to recolour buttons by their answer counts and
 * to show Next once the katakana and hiragana selections together reach four. Tapping a syllable
 * stores its position in static fields and opens a popup, and Next pushes ChoosePage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Katakana : ContentPage
    {
        /// <summary>
        /// Holds the Id values, as strings, of the selected syllables. It is static, so it outlives
        /// this page instance, and the constructor does not clear it. OnAppearing adds its count to
        /// Hiragana.listHiraganaAllSyllable.Count to decide whether Next is shown.
        /// </summary>
        public static List<string> listKatakanaAllSyllable = new List<string>();
        /// <summary>
        /// Made anew by each page, so it never carries an older page's handler. Its hidden state
        /// uses transparent colours plus IsEnabled = false, not IsVisible.
        /// </summary>
        public static Button NextButtonKatakana = new Button();
        /// <summary>
        /// Position in MainPage.listWhthAllElementsKatakana of the last tapped syllable, set
        /// together with katakana in OnButtonClicked before the popup is created.
        /// </summary>
        public static int indexKatakana;
        /// <summary>
        /// Set to true by every syllable tap; nothing in this class sets it back to false.
        /// </summary>
        public static bool katakana = false;

        /// <summary>
        /// Indexed [column, row] of the grid, like every 2D array here; romaji labels sit one row
        /// below their button, on rows 2, 5, 8 and so on.
        /// </summary>
        private Label[,] labelsKatakana = new Label[8, 92];
        /// <summary>
        /// Static, so each new Katakana page overwrites its cells. Button rows are 1, 4, 7 ... 88,
        /// skipping 34 and 52, and cells left out by Hiragana.exclusionOfbuttons stay null, which
        /// is why every loop over this array repeats the same exclusion test.
        /// </summary>
        public static Button[,] buttonsKatakana = new Button[8, 91];
        /// <summary>
        /// Indexed by grid row, one per button row, so only indices 1, 4, 7 ... 88 other than 34
        /// and 52 are filled.
        /// </summary>
        private CheckBox[] checkBoxKatakana = new CheckBox[91];
        /// <summary>
        /// Header texts from MainPage.stackSpecialSymbol: column 1 of each button row, columns 3 to
        /// 7 of rows 0 and 35, and columns 2, 4 and 6 of row 53.
        /// </summary>
        private Label[,] specialLabelsKatakana = new Label[8, 92];
        /// <summary>
        /// Select-all buttons for the three sections, placed at rows 0, 35 and 53 of column 0; the
        /// array index is the id passed to selectButtonKatakanaClicked.
        /// </summary>
        private Button[] selectButtonKatakana = new Button[3];
        /// <summary>
        /// Scratch value for OnAppearing; each syllable reassigns it before it is used.
        /// </summary>
        public int colorIndex;

        public Katakana()
        {
            InitializeComponent();
            BackgroundColor = Color.FromHex("#2D2C2C");
            
            // Eight columns, where columns 1 and 2 are half as wide as the rest, because the row
            // header label spans both in the upper sections and only column 1 in the last one.
            var grid = new Grid();

            for (int i = 0; i < 8; i++)
            {
                if(i == 1 || i == 2)
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.4, GridUnitType.Star) });
                else 
                    grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.8, GridUnitType.Star) });
            }

            // Rows 0 to 2 are the first section's header (50), first button row (50) and its label
            // row (20). The loop then adds rows 3 to 32 as spacer (5), button (50) and label (40)
            // triples, so the later buttons fall on rows 4, 7 ... 31.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            for (int i = 0; i < 10; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            }

            // Two more sections follow, each opened by a 40 title row, a 5 spacer and a 50 header
            // row. The first (rows 33 to 35) has 5 triples up to row 50, and the second (rows 51
            // to 53) has 12 triples up to row 89. Button rows stay at 3k + 1 throughout, and 34
            // and 52 land on spacers, which is why every loop skips those two.
            int count = 5;
            for (int i = 0; i < 2; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                for (int j = 0; j < count; j++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
                }
                count = 12;
            }


            // Outer two-by-two grid: the scroll view spans all four cells, and the Next button
            // takes the small bottom-right cell (column 1 of a 2:1 split, row 1 of a 10:1 split).
            var gridNext = new Grid() { Padding = 0, RowSpacing = 0, ColumnSpacing = 0 };
            gridNext.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gridNext.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            gridNext.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            gridNext.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            /// Рисуем кнопки 
            int btnCount = 0;
            // Walks every button row. btnCount advances only when a button is made, so the nth
            // created cell gets entry n of MainPage.listWhthAllElementsKatakana.
            for (int i = 1; i < 91; i += 3)
            {
                /*нужно раздвинуть кнопки*/
                if (i <= 53)
                {
                    // Upper two sections: five cells per row, in columns 3 to 7.
                    for (int j = 3; j < 8; j++)
                    {
                        // Key is row then column, e.g. row 4, column 5 gives "45". Because the
                        // column is always one digit, keys from different rows cannot collide.
                        string strName = $"{i}{j}";

                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34 && i != 52)
                        {
                            buttonsKatakana[j, i] = new Button();
                            grid.Children.Add(buttonsKatakana[j, i], j, i);
                            buttonsKatakana[j, i].Text = MainPage.listWhthAllElementsKatakana[btnCount].JapanSyllable;
                            buttonsKatakana[j, i].Style = (Style)Resources["labelStyle"];
                            // Copied into a local so each lambda keeps its own index; capturing
                            // btnCount itself would hand every button the final count.
                            int id = btnCount;
                            buttonsKatakana[j, i].Clicked += (s, e) => OnButtonClicked(s, e, id);
                            btnCount++;
                        }
                    }
                }
                else 
                {
                    
                    // Last section: three cells per row at columns 2, 4 and 6, each spanning two
                    // columns, with no exclusion test.
                    for (int j = 2; j < 8; j+=2)
                    {
                        buttonsKatakana[j, i] = new Button();
                        grid.Children.Add(buttonsKatakana[j, i], j, i);
                        Grid.SetColumnSpan(buttonsKatakana[j, i], 2);
                        buttonsKatakana[j, i].Text = MainPage.listWhthAllElementsKatakana[btnCount].JapanSyllable;
                        buttonsKatakana[j, i].Style = (Style)Resources["labelStyle"];
                        int id = btnCount;
                        buttonsKatakana[j, i].Clicked += (s, e) => OnButtonClicked(s, e, id);
                        btnCount++;
                    }
                }
            }

            /// Рисуем Ромадзи
            btnCount = 0;
            // Same walk one row lower, on rows 2, 5 ... 89, using Hiragana.exclusionOflabels keyed
            // by the label's own row and skipping 35 and 53, which are header rows in this
            // sequence. btnCount restarts at 0, so labels are filled from the start of the same
            // list in the same order.
            for (int i = 2; i < 92; i += 3)
            {
                /*нужно раздвинуть лейблы*/
                if (i <= 54)
                {
                    for (int j = 3;j < 8;j++)
                    {
                        string strName = $"{i}{j}";

                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOflabels.Contains(strName) && i != 35 && i != 53)
                        {
                            labelsKatakana[j, i] = new Label();
                            grid.Children.Add(labelsKatakana[j, i], j, i);
                            labelsKatakana[j, i].Text = MainPage.listWhthAllElementsKatakana[btnCount].EngSyllable;
                            labelsKatakana[j, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                            labelsKatakana[j, i].Style = (Style)Resources["labelStyleLil"];
                            btnCount++;
                        }
                    }
                }
                else 
                {
                    for (int j = 2; j < 8; j += 2)
                    {
                        labelsKatakana[j, i] = new Label();
                        grid.Children.Add(labelsKatakana[j, i], j, i);
                        Grid.SetColumnSpan(labelsKatakana[j, i], 2);
                        labelsKatakana[j, i].Text = MainPage.listWhthAllElementsKatakana[btnCount].EngSyllable;
                        labelsKatakana[j, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                        labelsKatakana[j, i].Style = (Style)Resources["labelStyleLil"];
                        btnCount++;
                    }

                }
            }

            /// Рисуем Чек Бокс
            for (int i = 1; i < 91; i += 3)
            {
                if (i == 34) continue;
                if (i == 52) continue;
                // One checkbox per button row in column 0. All share one handler, which rescans
                // every checkbox rather than reading the sender.
                checkBoxKatakana[i] = new CheckBox();
                grid.Children.Add(checkBoxKatakana[i], 0, i);
                checkBoxKatakana[i].CheckedChanged += OnCheckBoxCheckedChanged;
                checkBoxKatakana[i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                checkBoxKatakana[i].Color = Color.FromHex("#ffffff");
            }

            /// Рисуем наверх обычные буквы
            btnCount = 5;
            for (int i = 1; i < 91; i += 3)
            {
                if (i == 34) continue;
                if (i == 52) continue;
                specialLabelsKatakana[1, i] = new Label();
                specialLabelsKatakana[1, i].Text = MainPage.stackSpecialSymbol[btnCount];
                grid.Children.Add(specialLabelsKatakana[1, i], 1, i);
                // Rows above 50 hold buttons from column 2, so only the upper rows let the label
                // span columns 1 and 2.
                if (i < 50)
                {
                    Grid.SetColumnSpan(specialLabelsKatakana[1, i], 2);
                }
                specialLabelsKatakana[1, i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                specialLabelsKatakana[1, i].VerticalOptions = LayoutOptions.CenterAndExpand;
                specialLabelsKatakana[1, i].Style = (Style)Resources["labelStyle1"];
                btnCount++;
            }

            /// Рисуем слева обычные буквы
            btnCount = 0;
            // Runs for rows 0 and 35 only, since the next step, 70, ends the loop. These are the
            // column headers of the first two sections, and both use symbols 0 to 4 because
            // btnCount is reset after each row.
            for(int i =0;i<36;i+=35)
            {
                for (int j = 3; j < 8; j++)
                {
                    specialLabelsKatakana[j, i] = new Label();
                    specialLabelsKatakana[j, i].Text = MainPage.stackSpecialSymbol[btnCount];
                    specialLabelsKatakana[j, i].Style = (Style)Resources["labelStyle1"];
                    grid.Children.Add(specialLabelsKatakana[j, i], j, i);
                    specialLabelsKatakana[j, i].VerticalOptions = LayoutOptions.CenterAndExpand;
                    btnCount++;
                }
                btnCount = 0;
            }
            
            /// Рисуем снизу обычные буквы
           btnCount = 33;
            for (int i = 2; i < 7; i += 2)
            {
                int j = 53;
                specialLabelsKatakana[i, j] = new Label();
                specialLabelsKatakana[i, j].Text = MainPage.stackSpecialSymbol[btnCount];
                specialLabelsKatakana[i, j].Style = (Style)Resources["labelStyle1"];
                grid.Children.Add(specialLabelsKatakana[i, j], i, j);
                Grid.SetColumnSpan(specialLabelsKatakana[i, j], 2);
                specialLabelsKatakana[i, j].VerticalOptions = LayoutOptions.CenterAndExpand;
                btnCount++;
            }

            // Рисуем название звуков даку и хандаку
            var labelDakuonHandakuon = new Label
            {
                Text = " dakuon & handakuon",
                TextColor = Color.FromHex("#6B6A6A"),
                FontSize = 20,
                BackgroundColor = Color.FromHex("#3C3A38"),
                FontFamily = "DGothic"
            };

            // Section titles sit on rows 33 and 51, the 40-high title rows, spanning all eight
            // columns.
            grid.Children.Add(labelDakuonHandakuon, 0, 33);
            Grid.SetColumnSpan(labelDakuonHandakuon, 8);

            var labelJoon = new Label
            {
                Text = "  jóon",
                TextColor = Color.FromHex("#6B6A6A"),
                FontSize = 20,
                BackgroundColor = Color.FromHex("#3C3A38"),
                FontFamily = "DGothic"
            };

            grid.Children.Add(labelJoon, 0, 51);
            Grid.SetColumnSpan(labelJoon, 8);

            // Select all Button
            int row = 0;
            // row goes 0, 35 and then 70, which the check turns into 53, so the three buttons land
            // on the three header rows.
            for (int i = 0; i < 3; i++)
            {
                if (row > 50) row = 53;
                selectButtonKatakana[i] = new Button();
                selectButtonKatakana[i].Style = (Style)Resources["buttonSelect"];
                int index = i;
                selectButtonKatakana[i].Clicked += (s, e) => selectButtonKatakanaClicked(s, e, index);
                grid.Children.Add(selectButtonKatakana[i], 0, row);
                row += 35;
            }

            //заполняем все элементами сетки
            var content = new ScrollView { Content = grid };
            // Replaced at the end of the constructor, where the scroll view is moved into gridNext.
            Content = content;

            //Кнопку Next

            NextButtonKatakana = new Button();
            NextButtonKatakana.FontFamily = "CarmenSans";
            NextButtonKatakana.BorderWidth = 5;
            NextButtonKatakana.BackgroundColor = Color.Transparent;
            NextButtonKatakana.BorderColor = Color.Transparent;
            NextButtonKatakana.TextColor = Color.Transparent;
            NextButtonKatakana.IsEnabled = false;
            NextButtonKatakana.Clicked += ButtonNextClicked;
            NextButtonKatakana.FontSize = 25;

            // content is added to gridNext before the Next button, so the button sits above the
            // scroll view in the bottom-right cell.
            gridNext.Children.Add(content, 0, 0);
            gridNext.Children.Add(NextButtonKatakana, 1, 1);
            Grid.SetRowSpan(content, 2);
            Grid.SetColumnSpan(content, 2);

            Content = gridNext;
        }

        /// <summary>
        /// Toggles one section's checkboxes. id 0 covers rows 1 to 31, id 1 covers rows 37 to 49,
        /// and id 2 covers rows 55 to 88, stepping 3 from the start row.
        /// </summary>
        private void selectButtonKatakanaClicked(object sender2, EventArgs e2, int id)
        {
            int startCycle = 1;
            int endCycle = 32;
            if (id == 1)
            {
                startCycle = 37;
                endCycle = 52;
            }
            if (id == 2)
            {
                startCycle = 55;
                endCycle = 91;
            }
            // Every checkbox is ticked, or cleared when all of them were ticked already. Every
            // change fires OnCheckBoxCheckedChanged once.
            bool allChecked = true;
            // This first pass only reads. E.g. if rows 37, 40 and 43 are ticked but 46 is not,
            // allChecked is false and the second pass ticks all five rows of that section.
            for (int i = startCycle; i < endCycle; i += 3)
            {
                if (!checkBoxKatakana[i].IsChecked)
                    allChecked = false;
            }
            for (int i = startCycle; i < endCycle; i += 3)
            {
                if (i == 34) continue;
                if (i == 52) continue;
                if (allChecked)
                    checkBoxKatakana[i].IsChecked = false;
                else
                    checkBoxKatakana[i].IsChecked = true;
            }
        }

        /// Методы
        protected override void OnAppearing()
        {

            // Next is shown only when some selection exists and the katakana and hiragana
            // selections together reach four. E.g. 3 katakana plus 1 hiragana shows it, while 3
            // katakana plus 0 keeps it hidden.
            if (Hiragana.NextButtonHiragana.IsEnabled || listKatakanaAllSyllable.Count >= 1)
            {
                if (listKatakanaAllSyllable.Count + Hiragana.listHiraganaAllSyllable.Count >= 4)
                {
                    NextButtonKatakana.Text = "NEXT";
                    NextButtonKatakana.BackgroundColor = Color.FromHex("#2D2C2C");
                    NextButtonKatakana.BorderColor = Color.FromHex("#FFFFFF");
                    NextButtonKatakana.TextColor = Color.FromHex("#FF5F5F");
                    NextButtonKatakana.IsEnabled = true;
                }
                else 
                {
                    NextButtonKatakana.Text = "";
                    NextButtonKatakana.BackgroundColor = Color.Transparent;
                    NextButtonKatakana.BorderColor = Color.Transparent;
                    NextButtonKatakana.TextColor = Color.Transparent;
                    NextButtonKatakana.IsEnabled = false;
                }
            }
            else
            {
                NextButtonKatakana.Text = "";
                NextButtonKatakana.BackgroundColor = Color.Transparent;
                NextButtonKatakana.BorderColor = Color.Transparent;
                NextButtonKatakana.TextColor = Color.Transparent;
                NextButtonKatakana.IsEnabled = false;
            }

            // Re-enables every syllable button that OnButtonClicked or ButtonNextClicked disabled.
            // The walk and skip rules must match the constructor, or the loop would reach a null
            // cell.
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string strName = $"{i}{j}";

                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34 && i != 52)
                        {
                            buttonsKatakana[j, i].IsEnabled = true;
                        }
                    }
                }
                else
                {
                    
                    for (int j = 2; j < 8; j+=2)
                    {
                        
                        buttonsKatakana[j, i].IsEnabled = true;
                    }
                }
            }

            /// Применить цвета к словам
            int countButton = 0; // Счетчик кнопок
            // countButton advances in the same order btnCount did in the constructor, so it points
            // at the list entry each button was built from.
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string strName = $"{i}{j}";

                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34 && i != 52)
                        {
                            // Colour index from the answer counts: more right than wrong scales
                            // TrueCount by 1.3, more wrong than right by 0.7, equal counts by 1,
                            // then the result is divided by 5 and truncated. E.g. 10 right and 2
                            // wrong give 13 / 5 = 2, 10 right and 20 wrong give 7 / 5 = 1, and 10
                            // and 10 give 2.
                            if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount > MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                            {
                                colorIndex = (int)((MainPage.listWhthAllElementsKatakana[countButton].TrueCount * 1.3) / 5);
                            }
                            else if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount < MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                            {
                                colorIndex = (int)((MainPage.listWhthAllElementsKatakana[countButton].TrueCount * 0.7) / 5);
                            }
                            else if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount == MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                            {
                                colorIndex = MainPage.listWhthAllElementsKatakana[countButton].TrueCount / 5;
                            }
                            // Caps the index at 19, so very high counts all use entry 19 of
                            // MainPage.stackColors.
                            if (colorIndex >= 20)
                            {
                                colorIndex = 19;
                            }
                            // Syllables never asked stay white, whatever colorIndex holds.
                            if (MainPage.listWhthAllElementsKatakana[countButton].TotalCount != 0)
                            {
                                buttonsKatakana[j, i].TextColor = Color.FromHex(MainPage.stackColors[colorIndex]);
                            }
                            else
                            {
                                buttonsKatakana[j, i].TextColor = Color.FromHex("#FFFFFF");
                            }
                            countButton++;
                        }
                    }
                }
                else 
                {
                    for (int j = 2; j < 8; j += 2)
                    {
                        // Same colouring as above, for the three-per-row last section.
                        if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount > MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                        {
                            colorIndex = (int)((MainPage.listWhthAllElementsKatakana[countButton].TrueCount * 1.3) / 5);
                        }
                        else if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount < MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                        {
                            colorIndex = (int)((MainPage.listWhthAllElementsKatakana[countButton].TrueCount * 0.7) / 5);
                        }
                        else if (MainPage.listWhthAllElementsKatakana[countButton].TrueCount == MainPage.listWhthAllElementsKatakana[countButton].FalseCount)
                        {
                            colorIndex = MainPage.listWhthAllElementsKatakana[countButton].TrueCount / 5;
                        }
                        if (colorIndex >= 20)
                        {
                            colorIndex = 19;
                        }
                        if (MainPage.listWhthAllElementsKatakana[countButton].TotalCount != 0)
                        {
                            buttonsKatakana[j, i].TextColor = Color.FromHex(MainPage.stackColors[colorIndex]);
                        }
                        else
                        {
                            buttonsKatakana[j, i].TextColor = Color.FromHex("#FFFFFF");
                        }
                        countButton++;
                    }
                }
            }


            base.OnAppearing();
        }

        /// Для кнопки Инфа о кане
        private async void OnButtonClicked(object sender2, EventArgs e2, int id)
        {
            // The tapped syllable's list position is stored in static fields before the popup page
            // is created.
            katakana = true;
            indexKatakana = id;
            // Disables every syllable button with the same walk as the constructor, so no other
            // syllable can be tapped while they stay disabled.
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string strName = $"{i}{j}";

                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34 && i != 52)
                        {
                            buttonsKatakana[j, i].IsEnabled = false;
                        }
                    }
                }
                else
                {
                    
                    for (int j = 2; j < 8; j+=2)
                    {
                        
                        buttonsKatakana[j, i].IsEnabled = false;
                    }
                }
            }

            var page = new InformationSyllablePage();

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);

            // Runs once the push task completes, re-enabling the buttons and recolouring them from
            // the current counts.
            OnAppearing();
        }


        /// Для кнопки Next
        private async void ButtonNextClicked(object sender, EventArgs e)
        {
            // Next and all syllable buttons are disabled before the push. The framework's
            // OnAppearing call on returning to this page enables the syllables again and
            // re-evaluates Next.
            NextButtonKatakana.IsEnabled = false;
            for (int i = 1; i < 91; i += 3)
            {
                if (i <= 53)
                {
                    for (int j = 3; j < 8; j++)
                    {
                        string strName = $"{i}{j}";
                        /*смотрим есть ли звук (い認定)*/
                        if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34 && i != 52)
                        {
                            buttonsKatakana[j, i].IsEnabled = false;
                        }
                    }
                }
                else
                {
                    
                    for (int j = 2; j < 8; j+=2)
                    {
                        
                        buttonsKatakana[j, i].IsEnabled = false;
                    }
                }
            }
            await Navigation.PushAsync(new ChoosePage());
        }

        /// Тут работаем с чек боксами(сохраняем выбранные буквы в этом листе)
        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Rebuilds the selection from every checkbox whenever any single one changes. count
            // walks the buttons in construction order, so it is the list position of the current
            // cell. Membership is tested with count + 1 as a string, while Add and Remove use that
            // entry's Id.
            int count = 0;
            for (int i = 1; i < 91; i += 3)
            {
                if (i == 34) continue;
                if (i == 52) continue;
                // Each row's header label is reset to grey first; unticked rows then turn theirs
                // red below.
                specialLabelsKatakana[1, i].TextColor = Color.FromHex("#6B6A6A");
                if (checkBoxKatakana[i].IsChecked)
                {
                    if (i <= 53)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            string strName = $"{i}{j}";
                            /*смотрим есть ли звук (い認定)*/
                            if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34)
                            {
                                // Ticked rows enlarge their buttons to 1.5 and tint the checkbox
                                // red.
                                buttonsKatakana[j, i].Scale = 1.5;
                                checkBoxKatakana[i].Color = Color.FromHex("#ff5f5f");
                                int expectedId = count + 1;
                                // E.g. if the first row has five cells, ticking it tests "1" to
                                // "5" and adds each missing entry. count < 107 bounds the list
                                // index.
                                if (!listKatakanaAllSyllable.Contains(expectedId.ToString()) && count < 107)
                                {
                                    listKatakanaAllSyllable.Add(MainPage.listWhthAllElementsKatakana[count].Id.ToString());
                                }
                                count++;
                            }
                        }
                    }
                    else
                    {
                        
                        for (int j = 2; j < 8; j+=2)
                        {
                            
                            buttonsKatakana[j, i].Scale = 1.5;
                            checkBoxKatakana[i].Color = Color.FromHex("#ff5f5f");
                            int expectedId = count + 1;
                            if (!listKatakanaAllSyllable.Contains(expectedId.ToString()) && count < 107)
                            {
                                listKatakanaAllSyllable.Add(MainPage.listWhthAllElementsKatakana[count].Id.ToString());
                            }
                            count++;
                        }
                    }
                }
                else
                {
                    // Unticked rows restore scale 1 and a white checkbox and remove only their own
                    // entries, so other rows' ids stay in the list.
                    specialLabelsKatakana[1, i].TextColor = Color.FromHex("#ff5f5f");
                    if (i <= 53)
                    {
                        for (int j = 3; j < 8; j++)
                        {
                            string strName = $"{i}{j}";
                            /*смотрим есть ли звук (い認定)*/
                            if (!Hiragana.exclusionOfbuttons.Contains(strName) && i != 34)
                            {
                                buttonsKatakana[j, i].Scale = 1;
                                checkBoxKatakana[i].Color = Color.FromHex("#ffffff");
                                int expectedId = count + 1;
                                if (listKatakanaAllSyllable.Contains(expectedId.ToString()) && count < 107)
                                {
                                    listKatakanaAllSyllable.Remove(MainPage.listWhthAllElementsKatakana[count].Id.ToString());
                                }
                                count++;
                            }
                        }
                    }
                    else
                    {
                        
                        for (int j = 2; j < 8; j+=2)
                        {
                            
                            buttonsKatakana[j, i].Scale = 1;
                            checkBoxKatakana[i].Color = Color.FromHex("#ffffff");
                            int expectedId = count + 1;
                            if (listKatakanaAllSyllable.Contains(expectedId.ToString()) && count < 107)
                            {
                                listKatakanaAllSyllable.Remove(MainPage.listWhthAllElementsKatakana[count].Id.ToString());
                            }
                            count++;
                        }
                    }
                }
            }
            // Refreshes the Next button and the button colours after the selection changes.
            OnAppearing();
        }

    }
}
