/*
 * Runs a four-choice syllable quiz. The constructor builds a grid with a large prompt label and
 * four answer buttons, then fills the first round from ChoosePage.listWhthAllElements.
 * OnButtonClicked checks each tap against question, records a true or false result through
 * App.Database, and after a right answer starts a one-second timer that draws the next round.
 * ChoosePage.direction decides whether the prompt is the JapanSyllable with EngSyllable buttons
 * (1) or the reverse (0). Wrongly answered entries pile up; once four distinct ones exist they
 * form a review batch that rounds draw from until each batch entry has been asked once. The
 * constructor, the click handler and the timer callbacks share randomCount and rnd, and
 * randomCount[rnd] is kept as an index into the full list so results reach the right entry.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageTestCard : ContentPage
    {
        /// <summary>
        /// Position, 0 to 3, of the correct answer among the four choices; randomCount[rnd] locates
        /// the asked entry.
        /// </summary>
        private int rnd = 0;

        /// <summary>
        /// Texts of the four buttons in the order the button loops visit them: top-left,
        /// bottom-left, top-right, bottom-right. Each new round copies it into lastTranslate before
        /// overwriting it.
        /// </summary>
        private string[] checkedAllSyllable = new string[4];

        private Random random = new Random();

        /// <summary>
        /// EngSyllable of each entry moved into stackWhthFalseElements, added in step with it and
        /// cleared with it; review rounds start only while it holds four different values.
        /// </summary>
        private List<string> checkList = new List<string>();

        /// <summary>
        /// Every asked entry answered wrongly, added once per wrong tap, so one entry can appear
        /// several times; only distinct entries count toward the threshold of four.
        /// </summary>
        private List<DbTables> listWhthFalseElements = new List<DbTables>();

        /// <summary>
        /// Current review batch of wrongly answered entries; review rounds draw their four choices
        /// from here.
        /// </summary>
        private List<DbTables> stackWhthFalseElements = new List<DbTables>();

        /// <summary>
        /// Batch entries already used as the asked syllable; when it is as large as the batch, the
        /// batch is finished and all three review lists are reset.
        /// </summary>
        private List<DbTables> checkStackWhthFalseElements = new List<DbTables>();


        /// <summary>
        /// Prompt shown in the current round; static, so it is shared by every instance of the
        /// page. Each new round rejects a prompt equal to it, so one prompt never shows twice in a
        /// row.
        /// </summary>
        public static string checkedQuestionLabelResult = "";


        /// <summary>
        /// Candidate prompt while a new round is drawn; it becomes checkedQuestionLabelResult once
        /// accepted.
        /// </summary>
        public static string checkedQuestionLabel = "";

        public static List<int> listHiraganaTrueFalse = new List<int>();
        /// <summary>
        /// Indices of the four choices in slots 0 to 3; the array is sized to the list drawn from,
        /// but only the first four slots are used. Normal rounds index
        /// ChoosePage.listWhthAllElements; review rounds index stackWhthFalseElements, except
        /// randomCount[rnd], which is remapped to the full list.
        /// </summary>
        private int[] randomCount;
        /// <summary>
        /// Expected button text: the asked entry's EngSyllable when direction is 1, its JapanSyllable
        /// when direction is 0.
        /// </summary>
        private string question;

        /// <summary>
        /// Only cells [1,2], [1,6], [5,2] and [5,6] are filled; the first index is the grid column
        /// and the second the row, matching Children.Add(view, left, top).
        /// </summary>
        Button[,] buttons = new Button[6, 7];

        Xamarin.Forms.Label questionSyllable = new Xamarin.Forms.Label();
        public PageTestCard()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundImageSource = "backgroundPageTest.png";


            // Seven star-sized columns and eight rows: the buttons sit in columns 1 and 5 and rows
            // 2 and 6, column 3 and row 4 carry white bars that form a cross between them, and row
            // 0, weighted 1, holds the prompt.
            Grid newGrid = new Grid()
            {
                ColumnDefinitions =
                    {

                        new ColumnDefinition {Width = new GridLength(0.10, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(0.6, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(0.05, GridUnitType.Star) },
                        new ColumnDefinition {Width = GridLength.Star },
                        new ColumnDefinition {Width = new GridLength(0.05, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(0.6, GridUnitType.Star) },
                        new ColumnDefinition {Width = new GridLength(0.10, GridUnitType.Star) },
                    },
                RowDefinitions =
                    {
                        new RowDefinition {Height =  new GridLength(1, GridUnitType.Star) },
                        new RowDefinition {Height =  new GridLength(0.1, GridUnitType.Star) },
                        new RowDefinition {Height =  new GridLength(0.3, GridUnitType.Star) },
                        new RowDefinition {Height =  new GridLength(0.05, GridUnitType.Star) },
                        new RowDefinition {Height =  GridLength.Star },
                        new RowDefinition {Height =  new GridLength(0.05, GridUnitType.Star) },
                        new RowDefinition {Height =  new GridLength(0.3, GridUnitType.Star) },
                        new RowDefinition {Height =  new GridLength(0.1, GridUnitType.Star) },
                    }
            };



            questionSyllable.VerticalOptions = LayoutOptions.CenterAndExpand;
            questionSyllable.HorizontalOptions = LayoutOptions.CenterAndExpand;
            questionSyllable.FontSize = 160;
            questionSyllable.TextColor = Color.FromHex("#2D2C2C");
            questionSyllable.FontFamily = "CarmenSans";


            // The prompt spans all seven columns of row 0.
            newGrid.Children.Add(questionSyllable, 0, 0);
            Grid.SetColumnSpan(questionSyllable, 7);

            // Dark panel behind the answer area, covering rows 1 through 7.
            BoxView boxView = new BoxView();
            boxView.BackgroundColor = Color.FromHex("#343737");
            newGrid.Children.Add(boxView, 0, 1);
            Grid.SetColumnSpan(boxView, 7);
            Grid.SetRowSpan(boxView, 7);

            // Vertical white bar in column 3, rows 2 to 6, between the left and right buttons.
            BoxView boxView2 = new BoxView();
            boxView2.BackgroundColor = Color.White;
            newGrid.Children.Add(boxView2, 3, 2);
            Grid.SetRowSpan(boxView2, 5);


            // Horizontal white bar in row 4, columns 1 to 5, between the top and bottom buttons.
            BoxView boxView3 = new BoxView();
            boxView3.BackgroundColor = Color.White;
            newGrid.Children.Add(boxView3, 1, 4);

            Grid.SetColumnSpan(boxView3, 5);



            // With direction 1 the Japanese syllable is asked and the buttons show EngSyllable; with
            // direction 0 it is the reverse.
            if (ChoosePage.direction == 1)
            {
                // The list needs at least four entries with different EngSyllable values, or the
                // retry loop below never ends.
                int countAllElements = ChoosePage.listWhthAllElements.Count;
                randomCount = new int[countAllElements];
                randomCount[0] = random.Next(0, countAllElements);

                // Draws four indices and retries until their EngSyllable texts all differ, so
                // exactly one button matches question; picks such as 3, 17, 3, 9 repeat an entry
                // and are drawn again.
                do
                {
                    for (int i = 0; i < 4; i++)
                    {
                        randomCount[i] = random.Next(0, countAllElements);
                        checkedAllSyllable[i] = ChoosePage.listWhthAllElements[randomCount[i]].EngSyllable;
                    }
                } while (checkedAllSyllable.Distinct().Count() != 4);

                // The entry in slot rnd is asked: its JapanSyllable becomes the prompt and its
                // EngSyllable the expected button text.
                this.rnd = random.Next(0, 4);
                checkedQuestionLabelResult = ChoosePage.listWhthAllElements[randomCount[this.rnd]].JapanSyllable;
                question = ChoosePage.listWhthAllElements[randomCount[this.rnd]].EngSyllable;
                questionSyllable.Text = checkedQuestionLabelResult;
            }
            else if (ChoosePage.direction == 0)
            {
                // Here four entries are needed whose JapanSyllable values and EngSyllable values
                // both differ.
                int countAllElements = ChoosePage.listWhthAllElements.Count;
                randomCount = new int[countAllElements];
                randomCount[0] = random.Next(0, countAllElements);

                // The readings must differ too, or the prompt would fit two buttons (か and カ).
                do
                {
                    for (int i = 0; i < 4; i++)
                    {
                        randomCount[i] = random.Next(0, countAllElements);
                        checkedAllSyllable[i] = ChoosePage.listWhthAllElements[randomCount[i]].JapanSyllable;
                    }
                } while (checkedAllSyllable.Distinct().Count() != 4 ||
                         randomCount.Take(4).Select(i => ChoosePage.listWhthAllElements[i].EngSyllable).Distinct().Count() != 4);

                // The asked entry's EngSyllable is the prompt and its JapanSyllable the button
                // text to find.
                this.rnd = random.Next(0, 4);
                checkedQuestionLabelResult = ChoosePage.listWhthAllElements[randomCount[this.rnd]].EngSyllable;
                question = ChoosePage.listWhthAllElements[randomCount[this.rnd]].JapanSyllable;
                questionSyllable.Text = checkedQuestionLabelResult;
            }

            // e walks checkedAllSyllable from 0 to 3 while i takes columns 1 and 5 and k rows 2
            // and 6.
            int e = 0;
            for (int i = 1; i < 6; i += 4)
            {
                for (int k = 2; k < 7; k += 4)
                {
                    buttons[i, k] = new Button();
                    buttons[i, k].Style = (Style) Resources["buttonPageTestCard"];
                    buttons[i, k].Text = checkedAllSyllable[e];
                    // Per-iteration copies, so each handler passes its own button's cell to
                    // OnButtonClicked.
                    int column1 = i;
                    int row1 = k;
                    newGrid.Children.Add(buttons[i, k], i, k);
                    buttons[i, k].Clicked += (object sender2, EventArgs e2) => OnButtonClicked(sender2, e2, column1, row1);
                    e++;
                }
            }
            checkList.Clear();
            listWhthFalseElements.Clear();
            stackWhthFalseElements.Clear();
            this.Content = newGrid;
        }

        /// <summary>
        /// Handles a tap on buttons[column, row]: compares its text with question, records a result
        /// for the asked entry, and on a right answer marks the buttons for one second before a
        /// timer draws a new round. On a wrong answer the buttons stay enabled, so the same
        /// question can be tried again.
        /// </summary>
        private async void OnButtonClicked(object sender, EventArgs e, int column, int row)
        {
            if (ChoosePage.direction == 1)
            {
                // Right answer; the asked entry is
                // ChoosePage.listWhthAllElements[randomCount[rnd]] in both normal and review
                // rounds.
                if (buttons[column, row].Text == question)
                {
                    // Locked before the await, so a quick second tap can't answer this question again.
                    for (int i = 1; i < 6; i += 4)
                    {
                        for (int k = 2; k < 7; k += 4)
                        {
                            buttons[i, k].IsEnabled = false;
                        }
                    }
                    // Id is used as a 1-based position in MainPage's hiragana and katakana lists:
                    // the entry counts as hiragana when that hiragana slot holds the same
                    // JapanSyllable, otherwise as katakana when the katakana slot does; if neither
                    // matches, no result is stored.
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                   ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddTrueHiragana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                    ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddTrueKatakana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }

                    // Starts a batch once four distinct wrong entries have piled up and no batch
                    // is in progress. Entries already in the stack are skipped, and the pile is
                    // emptied for the next batch. Wrong entries gathered during a batch wait here
                    // until a right answer after the batch is reset.
                    if (listWhthFalseElements.Distinct().Count() >= 4 && checkStackWhthFalseElements.Count == 0)
                    {
                        List<DbTables> distinctWithoutDuplicates = new List<DbTables>(listWhthFalseElements.Distinct());
                        for (int i = 0; i < distinctWithoutDuplicates.Count; i++)
                        {
                            if (!stackWhthFalseElements.Contains(distinctWithoutDuplicates[i]))
                            {
                                stackWhthFalseElements.Add(distinctWithoutDuplicates[i]);
                                checkList.Add(distinctWithoutDuplicates[i].EngSyllable);
                            }
                        }
                        listWhthFalseElements.Clear();
                    }

                    // True when every batch entry has been asked, or when both lists are empty.
                    // Example: a batch of five has its fifth entry marked asked when that round is
                    // drawn; the next right answer finds 5 == 5, clears everything and falls back
                    // to a normal round.
                    if (checkStackWhthFalseElements.Count() == stackWhthFalseElements.Count())
                    {
                        stackWhthFalseElements.Clear();
                        checkStackWhthFalseElements.Clear();
                        checkList.Clear();
                    }

                    // Review round: choices come from the batch. Since checkList grows with the
                    // stack, four distinct values in it also guarantee the stack holds at least
                    // four entries to draw from.
                    if (stackWhthFalseElements.Count() != 0 && checkList.Distinct().Count() >= 4)
                    {
                        // Every border turns red and the tapped one green until the timer redraws
                        // the round.
                        for (int i = 1; i < 6; i += 4)
                        {
                            for (int k = 2; k < 7; k += 4)
                            {
                                buttons[i, k].IsEnabled = false;
                                buttons[i, k].BorderColor = Color.FromHex("#e8959d");
                            }
                        }
                        buttons[column, row].BorderColor = Color.FromHex("#c8f7dc");
                        // The callback returns false, so it runs once, one second after the tap.
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {

                            // Previous round's texts, so that no slot shows the same text two
                            // rounds running.
                            string[] lastTranslate = new string[4]
                            { checkedAllSyllable[0],checkedAllSyllable[1],checkedAllSyllable[2],checkedAllSyllable[3], };
                            int countAllElements = stackWhthFalseElements.Count;
                            randomCount = new int[countAllElements];

                            // Retries until the four picks include at least one batch entry not
                            // yet asked, their EngSyllable texts all differ, and no slot repeats
                            // its previous text. Repeated indices are rejected by the
                            // distinct-text test.
                            while (true)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    randomCount[i] = random.Next(0, countAllElements);
                                    checkedAllSyllable[i] = stackWhthFalseElements[randomCount[i]].EngSyllable;
                                }
                                if (checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[0]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[1]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[2]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[3]]))
                                {
                                    continue;
                                }
                                if (checkedAllSyllable.Distinct().Count() == 4 &&
                                     checkedAllSyllable[0] != lastTranslate[0] &&
                                     checkedAllSyllable[1] != lastTranslate[1] &&
                                     checkedAllSyllable[2] != lastTranslate[2] &&
                                     checkedAllSyllable[3] != lastTranslate[3])
                                {
                                    break;
                                }
                            }
                            // The asked entry must not have been asked yet in this batch, and its
                            // prompt must differ from the previous one.
                            do
                            {
                                this.rnd = random.Next(0, 4);
                                checkedQuestionLabel = stackWhthFalseElements[randomCount[this.rnd]].JapanSyllable;
                                question = stackWhthFalseElements[randomCount[this.rnd]].EngSyllable;
                            } while (checkedQuestionLabel == checkedQuestionLabelResult ||
                                     checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[this.rnd]]));

                            checkedQuestionLabelResult = checkedQuestionLabel;
                            questionSyllable.Text = checkedQuestionLabel;

                            // Marks the entry asked, then maps randomCount[rnd] from a stack index
                            // to its index in ChoosePage.listWhthAllElements, since the next click
                            // reads the asked entry from the full list. Example: [4,1,5,2] with
                            // rnd 2, where stack entry 5 sits at full-list index 37, becomes
                            // [4,1,37,2]; the other slots are not read through the full list.
                            checkStackWhthFalseElements.Add(stackWhthFalseElements[randomCount[this.rnd]]);
                            randomCount[this.rnd] = ChoosePage.listWhthAllElements.IndexOf(stackWhthFalseElements[randomCount[this.rnd]]);

                            int a = 0;

                            // Re-enables the buttons with new texts and blue borders, in the slot
                            // order the constructor used.
                            for (int i = 1; i < 6; i += 4)
                            {
                                for (int k = 2; k < 7; k += 4)
                                {
                                    buttons[i, k].IsEnabled = true;
                                    buttons[i, k].Text = checkedAllSyllable[a];
                                    buttons[i, k].BorderColor = Color.FromHex("#b7d4f7");
                                    a++;
                                }
                            }
                            return false;
                        });
                    }
                    else
                    {
                        // Normal round: the same red and green marking, then a fresh draw from the
                        // whole list.
                        for (int i = 1; i < 6; i += 4)
                        {
                            for (int k = 2; k < 7; k += 4)
                            {
                                buttons[i, k].IsEnabled = false;
                                buttons[i, k].BorderColor = Color.FromHex("#e8959d");
                            }



                        }
                        buttons[column, row].BorderColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {

                            // Previous texts, compared slot by slot; a text from the last round
                            // may still come back in a different slot.
                            string[] lastTranslate = new string[4]
                            { checkedAllSyllable[0],checkedAllSyllable[1],checkedAllSyllable[2],checkedAllSyllable[3], };
                            int countAllElements = ChoosePage.listWhthAllElements.Count;
                            randomCount = new int[countAllElements];
                            // Four distinct EngSyllable texts, none in the slot it held last
                            // round.
                            do
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    randomCount[i] = random.Next(0, countAllElements);

                                    checkedAllSyllable[i] = ChoosePage.listWhthAllElements[randomCount[i]].EngSyllable;
                                }
                            } while (checkedAllSyllable.Distinct().Count() != 4 ||
                            checkedAllSyllable[0] == lastTranslate[0] ||
                            checkedAllSyllable[1] == lastTranslate[1] ||
                            checkedAllSyllable[2] == lastTranslate[2] ||
                            checkedAllSyllable[3] == lastTranslate[3]);

                            // Only the prompt is compared with the previous one, so an entry can
                            // be asked again later but not twice in a row.
                            do
                            {
                                this.rnd = random.Next(0, 4);
                                checkedQuestionLabel = ChoosePage.listWhthAllElements[randomCount[this.rnd]].JapanSyllable;
                                question = ChoosePage.listWhthAllElements[randomCount[this.rnd]].EngSyllable;
                            } while (checkedQuestionLabel == checkedQuestionLabelResult);
                            checkedQuestionLabelResult = checkedQuestionLabel;
                            questionSyllable.Text = checkedQuestionLabel;

                            int a = 0;

                            for (var i = 1; i < 6; i += 4)
                            {
                                for (var k = 2; k < 7; k += 4)
                                {
                                    buttons[i, k].IsEnabled = true;
                                    buttons[i, k].Text = checkedAllSyllable[a];
                                    buttons[i, k].BorderColor = Color.FromHex("#b7d4f7");
                                    a++;
                                }
                            }
                            return false;
                        });
                    }
                }
                else
                {
                    // Wrong tap: the asked entry, not the tapped one, goes onto the pile once per
                    // tap, and a false result is recorded with the same Id lookup used for right
                    // answers.
                    Vibration.Vibrate(TimeSpan.FromSeconds(0.15));
                    listWhthFalseElements.Add(ChoosePage.listWhthAllElements[randomCount[rnd]]);
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                        ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddFalseHiragana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                        ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddFalseKatakana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }
                }
            }
            else if (ChoosePage.direction == 0)
            {
                // Same flow as direction 1, with JapanSyllable texts on the buttons and
                // EngSyllable as the prompt.
                if (buttons[column, row].Text == question)
                {
                    // Locked before the await, so a quick second tap can't answer this question again.
                    for (int i = 1; i < 6; i += 4)
                    {
                        for (int k = 2; k < 7; k += 4)
                        {
                            buttons[i, k].IsEnabled = false;
                        }
                    }
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                   ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddTrueHiragana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);

                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                    ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddTrueKatakana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }

                    // Same batch start and reset as for direction 1; checkList still stores
                    // EngSyllable, so the four distinct values it needs are readings here as well.
                    if (listWhthFalseElements.Distinct().Count() >= 4 && checkStackWhthFalseElements.Count == 0)
                    {
                        List<DbTables> distinctWithoutDuplicates = new List<DbTables>(listWhthFalseElements.Distinct());
                        for (int i = 0; i < distinctWithoutDuplicates.Count; i++)
                        {
                            if (!stackWhthFalseElements.Contains(distinctWithoutDuplicates[i]))
                            {
                                stackWhthFalseElements.Add(distinctWithoutDuplicates[i]);
                                checkList.Add(distinctWithoutDuplicates[i].EngSyllable);
                            }
                        }
                        listWhthFalseElements.Clear();
                    }
                    if (checkStackWhthFalseElements.Count() == stackWhthFalseElements.Count())
                    {
                        stackWhthFalseElements.Clear();
                        checkStackWhthFalseElements.Clear();
                        checkList.Clear();
                    }


                    if (stackWhthFalseElements.Count() != 0 && checkList.Distinct().Count() >= 4)
                    {
                        for (int i = 1; i < 6; i += 4)
                        {
                            for (int k = 2; k < 7; k += 4)
                            {
                                buttons[i, k].IsEnabled = false;
                                buttons[i, k].BorderColor = Color.FromHex("#e8959d");
                            }

                        }
                        buttons[column, row].BorderColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {

                            string[] lastTranslate = new string[4]
                            { checkedAllSyllable[0],checkedAllSyllable[1],checkedAllSyllable[2],checkedAllSyllable[3], };

                            // EngSyllable of each pick, checked for four distinct readings as in
                            // the constructor's direction-0 draw.
                            string[] randomInTrueCheck = new string[4];

                            int countAllElements = stackWhthFalseElements.Count;
                            randomCount = new int[countAllElements];
                            // Retries until at least one pick is unasked, both the Japanese texts
                            // and the readings are distinct, and no slot repeats its previous
                            // text.
                            while (true)
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    randomCount[i] = random.Next(0, countAllElements);

                                    checkedAllSyllable[i] = stackWhthFalseElements[randomCount[i]].JapanSyllable;

                                    randomInTrueCheck[i] = stackWhthFalseElements[randomCount[i]].EngSyllable;
                                }
                                if (checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[0]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[1]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[2]]) &&
                                    checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[3]]))
                                {
                                    continue;
                                }
                                if (checkedAllSyllable.Distinct().Count() != 4 || randomInTrueCheck.Distinct().Count() != 4)
                                {
                                    continue;
                                }
                                if (checkedAllSyllable[0] != lastTranslate[0] &&
                                     checkedAllSyllable[1] != lastTranslate[1] &&
                                     checkedAllSyllable[2] != lastTranslate[2] &&
                                     checkedAllSyllable[3] != lastTranslate[3])
                                {
                                    break;
                                }
                            }




                            // Past the batch's first question the prompt shown belongs to an asked
                            // entry; an unasked one with the same reading (カ after か) is still
                            // taken, or the last of them could never be drawn.
                            do
                            {
                                this.rnd = random.Next(0, 4);
                                checkedQuestionLabel = stackWhthFalseElements[randomCount[this.rnd]].EngSyllable;
                                question = stackWhthFalseElements[randomCount[this.rnd]].JapanSyllable;

                            } while ((checkedQuestionLabel == checkedQuestionLabelResult && checkStackWhthFalseElements.Count == 0) ||
                                     checkStackWhthFalseElements.Contains(stackWhthFalseElements[randomCount[this.rnd]]));
                            checkedQuestionLabelResult = checkedQuestionLabel;
                            questionSyllable.Text = checkedQuestionLabel;


                            // Same remap to the full list as for direction 1, so the next click
                            // reads the right entry.
                            checkStackWhthFalseElements.Add(stackWhthFalseElements[randomCount[this.rnd]]);
                            randomCount[this.rnd] = ChoosePage.listWhthAllElements.IndexOf(stackWhthFalseElements[randomCount[this.rnd]]);



                            int a = 0;
                            for (int i = 1; i < 6; i += 4)
                            {
                                for (int k = 2; k < 7; k += 4)
                                {
                                    buttons[i, k].IsEnabled = true;
                                    buttons[i, k].Text = checkedAllSyllable[a];
                                    buttons[i, k].BorderColor = Color.FromHex("#b7d4f7");
                                    a++;
                                }
                            }

                            return false;
                        });
                    }
                    else
                    {
                        for (int i = 1; i < 6; i += 4)
                        {
                            for (int k = 2; k < 7; k += 4)
                            {
                                buttons[i, k].IsEnabled = false;
                                buttons[i, k].BorderColor = Color.FromHex("#e8959d");
                            }
                        }
                        buttons[column, row].BorderColor = Color.FromHex("#c8f7dc");
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {

                            // Previous button texts, compared slot by slot below.
                            string[] lastTranslate = new string[4]
                            { checkedAllSyllable[0],checkedAllSyllable[1],checkedAllSyllable[2],checkedAllSyllable[3], };
                            int countAllElements = ChoosePage.listWhthAllElements.Count;
                            randomCount = new int[countAllElements];
                            // Four entries with distinct Japanese texts and distinct readings,
                            // none showing the text its slot held last round.
                            do
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    randomCount[i] = random.Next(0, countAllElements);

                                    checkedAllSyllable[i] = ChoosePage.listWhthAllElements[randomCount[i]].JapanSyllable;
                                }
                            } while (checkedAllSyllable.Distinct().Count() != 4 ||
                            randomCount.Take(4).Select(i => ChoosePage.listWhthAllElements[i].EngSyllable).Distinct().Count() != 4 ||
                            checkedAllSyllable[0] == lastTranslate[0] ||
                            checkedAllSyllable[1] == lastTranslate[1] ||
                            checkedAllSyllable[2] == lastTranslate[2] ||
                            checkedAllSyllable[3] == lastTranslate[3]);

                            // The new prompt, an EngSyllable reading, must differ from the
                            // previous prompt.
                            do
                            {
                                this.rnd = random.Next(0, 4);
                                checkedQuestionLabel = ChoosePage.listWhthAllElements[randomCount[this.rnd]].EngSyllable;
                                question = ChoosePage.listWhthAllElements[randomCount[this.rnd]].JapanSyllable;

                            } while (checkedQuestionLabel == checkedQuestionLabelResult);
                            checkedQuestionLabelResult = checkedQuestionLabel;
                            questionSyllable.Text = checkedQuestionLabel;


                            int a = 0;
                            for (int i = 1; i < 6; i += 4)
                            {
                                for (int k = 2; k < 7; k += 4)
                                {
                                    buttons[i, k].IsEnabled = true;
                                    buttons[i, k].Text = checkedAllSyllable[a];
                                    buttons[i, k].BorderColor = Color.FromHex("#b7d4f7");
                                    a++;
                                }
                            }
                            return false;
                        });
                    }
                }
                else
                {
                    // Wrong tap: the asked entry goes onto the pile and a false result is stored;
                    // the buttons stay enabled for another try.
                    Vibration.Vibrate(TimeSpan.FromSeconds(0.15));
                    listWhthFalseElements.Add(ChoosePage.listWhthAllElements[randomCount[rnd]]);
                    if (MainPage.listWhthAllElementsHiragana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                        ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddFalseHiragana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }
                    else if (MainPage.listWhthAllElementsKatakana[ChoosePage.listWhthAllElements[randomCount[rnd]].Id - 1].JapanSyllable ==
                        ChoosePage.listWhthAllElements[randomCount[rnd]].JapanSyllable)
                    {
                        await App.Database.AddFalseKatakana(ChoosePage.listWhthAllElements[randomCount[rnd]].Id);
                    }
                }

            }

        }
    }
}
