/*
 * A content page without a navigation bar whose social buttons each pass a fixed URI to the
 * platform to open, and whose back button pops this page off the navigation stack. The back button
 * is disabled before popping and re-enabled each time the page appears.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage
    {
        public AboutUs()
        {
            InitializeComponent();
            // With the bar hidden, the back button handled below is the page's own on-screen way
            // to leave.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void ButtonAboutusIG_Clicked(object sender, EventArgs e)
        {
            // The page stays on the navigation stack while the URI is opened by the platform's
            // default handler; the other link buttons work the same way.
            Device.OpenUri(new System.Uri("https://www.instagram.com/northwindstudio/"));
        }

        void ButtonAboutusTW_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://twitter.com/NorthwindStudio"));
        }

        void ButtonAboutusPatreon_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://www.patreon.com/northwindstudio"));
        }

        void ButtonAboutusFB_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://www.facebook.com/groups/northwindstudio/"));
        }

        void ButtonAboutusTG_Clicked(object sender, EventArgs e)
        {
            Device.OpenUri(new System.Uri("https://t.me/northwindstudio"));
        }

        async void ButtonAboutusBack_Clicked(object sender, EventArgs e)
        {
            // Disabled before the pop so a second tap can't pop again while the first navigation
            // is still running.
            ButtonAboutusBack.IsEnabled = false;
            await Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            // Reverses the disable done in the back handler, so a page instance shown again still
            // accepts taps.
            ButtonAboutusBack.IsEnabled = true;
            base.OnAppearing();
        }
    }
}
