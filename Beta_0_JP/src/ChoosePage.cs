/*
 * Lets the user pick a test direction and a test type, then opens the chosen test page once enough
 * syllables are loaded. Each time the page appears it reloads rows from the database into static
 * lists that other pages read, and collects every row's EngSyllable. The start handler turns the
 * top checkmark pair into the static direction value and uses the bottom pair to choose which test
 * to push. The four click handlers switch which mark of a pair is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChoosePage : ContentPage
    {
        /// <summary>
        /// Static, so other pages can read it; each appearance replaces it with a fresh list rather
        /// than editing it in place.
        /// </summary>
        public static List<DbTables> listWhthAllElements = new List<DbTables>();//заполняет листы,
        public static List<string> listWhthEngSyllable = new List<string>();//промежуточный лист слогов
        public static int direction;//0 trasncription,1 -engSyllable
        public ChoosePage()
        {
            InitializeComponent();
            TopLeftCheckMark.IsVisible = true;
            BotLeftCheckMark.IsVisible = true;

        }
        protected override async void OnAppearing()//при появлении формируем List со слогами
        {
            // Cleared first so that repeated appearances rebuild the list instead of appending the
            // same syllables again, which would inflate the counts checked in the start handler.
            listWhthEngSyllable.Clear();
            // Awaited before any reads, so the queries below run only after the table call
            // finishes.
            await App.Database.CreateTable();
            MainPage.listWhthAllElementsHiragana = new List<DbTables>(await App.Database.GetAllFromTablesHiragana());
            MainPage.listWhthAllElementsKatakana = new List<DbTables>(await App.Database.GetAllFromTablesKatakana());
            listWhthAllElements = new List<DbTables>(await App.Database.GetAllFromTablesAsync());
            for (int i = 0; i < listWhthAllElements.Count; i++)
            {
                listWhthEngSyllable.Add(listWhthAllElements[i].EngSyllable);
               
            }

            base.OnAppearing();
        }

        async void buttonStartClicked(object sender, EventArgs e)
        {
            // Only one of each checkmark pair is ever visible, because each click handler shows
            // one mark and hides its partner, so at most one branch sets direction and only one test
            // opens.
            if (TopLeftCheckMark.IsVisible == true)
            {
                // Set only when a top mark is visible; otherwise the value left from an earlier
                // start is kept.
                direction = 1;
                
            }
            if (TopRightCheckMark.IsVisible == true)
            {
                direction = 0;  
            }
            if (BotLeftCheckMark.IsVisible == true)
            {

                // Duplicates are ignored here: syllables ka, ka, ki, ku give three distinct values
                // and show the alert, while adding ke makes four and opens the card test.
                if (listWhthEngSyllable.Distinct().Count() < 4)//проверка на списке без перовторения
                {
                    await DisplayAlert("Alert", "Choose 4 characters with a unique transcription to unlock the card page", "OK");
                }
                else
                {
                    await Navigation.PushAsync(new PageTestCard());
                }

            }
            if (BotRightCheckMark.IsVisible == true)
            {

                // Duplicates count here, so four rows sharing one syllable unlock the writing test
                // but not the card test.
                if (listWhthEngSyllable.Count() < 4)
                {
                    await DisplayAlert("Alert", "Choose 4 characters to unlock the write page", "OK");
                }
                else
                {
                    await Navigation.PushAsync(new PageTestWriting());
                }

            }

        }
        void TopLeftClicked(object sender, EventArgs e)//обработчики нажатий
        {
            // Clicking a mark that is already shown does nothing, so a click never hides both
            // marks of its pair.
            if (TopLeftCheckMark.IsVisible == false)
            {
                TopLeftCheckMark.IsVisible = true;
                TopRightCheckMark.IsVisible = false;
            }
        }
        void TopRightClicked(object sender, EventArgs e)
        {
            if (TopRightCheckMark.IsVisible == false)
            {
                TopRightCheckMark.IsVisible = true;
                TopLeftCheckMark.IsVisible = false;
            }
        }
        void BotLeftClicked(object sender, EventArgs e)
        {
            if (BotLeftCheckMark.IsVisible == false)
            {
                BotLeftCheckMark.IsVisible = true;
                BotRightCheckMark.IsVisible = false;
                
            }
        }
        void BotRightClicked(object sender, EventArgs e)
        {
            if (BotRightCheckMark.IsVisible == false)
            {
                BotRightCheckMark.IsVisible = true;
                BotLeftCheckMark.IsVisible = false;

            }
        }
    }
}
