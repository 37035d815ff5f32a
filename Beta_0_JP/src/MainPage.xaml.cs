/*
 * Builds the start screen in code, loads the hiragana and katakana rows from App.Database each
 * time the page appears, and starts navigation to the learning or about pages. Both click handlers
 * disable the two buttons. OnAppearing re-enables them and hides the activity indicator, so the
 * page is usable again when the user returns to it.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace Beta_0_JP
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Filled in OnAppearing from App.Database. It is public static, so it can be reached
        /// without a MainPage instance.
        /// </summary>
        public static List<DbTables> listWhthAllElementsHiragana;

        public static List<DbTables> listWhthAllElementsKatakana;

        ActivityIndicator activity = new ActivityIndicator();
        Button ButtonSTART = new Button();
        Label symbolBehindTheButtonAboutus = new Label();

        /// <summary>
        /// Twenty hex colors that run from pink through peach and yellow to green.
        /// </summary>
        public static string[] stackColors = new string[] { "#FCD0CB", "#FFD1C9", "#FFD6C8", "#FFDBC6", "#FFE0C4", "#FFE6C4", "#FFE9C7", "#FFEFCA", "#FFF3CB", "#FFF5CB", "#FDF7CB", "#FBF9CB", "#F9FCCB", "#F7FECB", "#EEFFCB", "#E2FFCB", "#D4FFD3", "#D2FFD4", "#CFFFD7", "#CDFFD9" };
        /// <summary>
        /// Thirty-six romanization strings. Some values repeat, such as "n", "k" and "h", so
        /// entries are told apart by index, not by value.
        /// </summary>
        public static string[] stackSpecialSymbol = new string[] { "a", "i", "u", "e", "o", "Ø", "k", "s", "t", "n", "h", "m", "y", "r", "w", "n", "g", "z", "d", "b", "p", "k", "sh", "ch", "n", "h", "m", "r", "g", "j", "d", "b", "p", "ja", "ju", "jo" };

        public static string[] all;

        public MainPage()
        {
            InitializeComponent();           

            BackgroundImageSource = "backgroundPageStart.png";
            NavigationPage.SetHasNavigationBar(this, false);

            var grid = new Grid { };

            // Eleven star-sized rows. The star weights add up to 14: nine rows of 1, row 6 with 3
            // and row 9 with 2. So row 6 gets 3/14 of the height and each plain row gets 1/14.
            int countShow = 11;

            for (var i = 0; i < countShow; i++)
            {
                if (i == 6)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
                }
                else if (i == 9)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }
            }

            // Five equal star-sized columns.
            for (var i = 0; i < 5; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            var boxLeft = new BoxView { Color = Color.FromHex("#343737"), Margin = new Thickness(10, 0, 10, 0) };
            grid.Children.Add(boxLeft, 0, 2);
            Grid.SetRowSpan(boxLeft, 2);

            var imageHeader = new Image { Source = "start.png" };

            // The negative top margin draws the header image 100 units above its cell.
            imageHeader.Margin = new Thickness(0, -100, 0, 0);

            grid.Children.Add(imageHeader, 0, 0);
            Grid.SetColumnSpan(imageHeader, 6);
            Grid.SetRowSpan(imageHeader, 2);

            var boxRight = new BoxView { Color = Color.FromHex("#343737"), Margin = new Thickness(20, 0, 0, 0) };
            grid.Children.Add(boxRight, 5, 0);
            Grid.SetRowSpan(boxRight, 3);

            var imageHeader2 = new Image { Source = "midle.png" };

            grid.Children.Add(imageHeader2, 0, 4);
            Grid.SetColumnSpan(imageHeader2, 6);
            Grid.SetRowSpan(imageHeader2, 3);

            var boxBottom = new BoxView { Color = Color.FromHex("#343737"), Margin = new Thickness(0, -100, 0, 0) };
            grid.Children.Add(boxBottom, 0, 7);
            Grid.SetColumnSpan(boxBottom, 6);
            Grid.SetRowSpan(boxBottom, 6);

            var boxCenter = new BoxView { Color = Color.FromHex("#343737"), VerticalOptions = LayoutOptions.Center };
            grid.Children.Add(boxCenter, 2, 5);
            Grid.SetColumnSpan(boxCenter, 2);
            Grid.SetRowSpan(boxCenter, 2);

            grid.Children.Add(symbolBehindTheButtonAboutus, 3, 8);
            Grid.SetColumnSpan(symbolBehindTheButtonAboutus, 3);
            Grid.SetRowSpan(symbolBehindTheButtonAboutus, 2);
            symbolBehindTheButtonAboutus.Style = (Style)Resources["symbolBehindTheButtonAboutus"];

            ButtonAboutUs.Clicked += ButtonAboutUs_Clicked;
            grid.Children.Add(ButtonAboutUs, 2, 8);
            ButtonAboutUs.Style = (Style)Resources["ButtonAboutUs"];
            // Children[7] is ButtonAboutUs because of the order children were added: three boxes,
            // two images, two more boxes, the label, then this button. Adding or removing a child
            // earlier shifts this index and the two that follow.
            Grid.SetColumnSpan(grid.Children[7], 4);

            ButtonSTART.Clicked += ButtonSTART_Clicked;
            grid.Children.Add(ButtonSTART, 0, 6);
            ButtonSTART.Style = (Style)Resources["ButtonSTART"];
            // Children[8] is ButtonSTART, the ninth child added.
            Grid.SetColumnSpan(grid.Children[8], 6);
            Grid.SetRowSpan(grid.Children[8], 2);

            activity.Color = Color.White;
            activity.BackgroundColor = Color.Transparent;

            grid.Children.Add(activity, 0, 8);
            // Children[9] is the activity indicator.
            Grid.SetColumnSpan(grid.Children[9], 6);
            Grid.SetRowSpan(grid.Children[9], 2);

            // Starting state: both buttons usable and the indicator hidden. OnAppearing sets the
            // same state again.
            ButtonAboutUs.IsEnabled = true;
            ButtonSTART.IsEnabled = true;
            activity.IsEnabled = false;
            activity.IsRunning = false;
            activity.IsVisible = false;

            Opacity = 1;
            Content = grid;
        }

        void ButtonSTART_Clicked(object sender, EventArgs e)
        {
            // Disabling both buttons and dimming the page blocks a second tap while the tabbed
            // page is being pushed. The push is not awaited, so the handler returns right away.
            ButtonSTART.IsEnabled = false;
            ButtonAboutUs.IsEnabled = false;
            activity.IsEnabled = true;
            activity.IsRunning = true;
            activity.IsVisible = true;
            Opacity = 0.5;

            if (activity.IsRunning)
            {
                Navigation.PushAsync(new TabbedPageHiraganaKatakana());
            }
        }

        async void ButtonAboutUs_Clicked(object sender, EventArgs e)
        {
            // Both buttons stay disabled until OnAppearing runs again when this page comes back
            // into view.
            ButtonSTART.IsEnabled = false;
            ButtonAboutUs.IsEnabled = false;
            await Navigation.PushAsync(new AboutUs());
        }

        /// <summary>
        /// Runs on every appearance, including a return from a pushed page. The UI reset further
        /// down happens only after both database reads have finished, so until then the buttons
        /// keep whatever state the last click left.
        /// </summary>
        protected override async void OnAppearing()
        {
            listWhthAllElementsHiragana = new List<DbTables>(await App.Database.GetAllFromTablesHiragana());
            listWhthAllElementsKatakana = new List<DbTables>(await App.Database.GetAllFromTablesKatakana());

            // Both syllable lists are emptied on each return to this page, so each visit to the
            // tabbed page starts from empty lists.
            Hiragana.listHiraganaAllSyllable.Clear();
            Katakana.listKatakanaAllSyllable.Clear();

            ButtonAboutUs.IsEnabled = true;
            ButtonSTART.IsEnabled = true;
            activity.IsEnabled = false;
            activity.IsRunning = false;
            activity.IsVisible = false;
            Opacity = 1;
            base.OnAppearing();
        }
    }
}
