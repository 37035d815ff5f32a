/*
 * Builds a dark-themed tabbed page with red and grey tab colours, then adds a Hiragana tab and a
 * Katakana tab, each with its own title and icon image.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Beta_0_JP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedPageHiraganaKatakana : TabbedPage
    {
        public TabbedPageHiraganaKatakana()
        {
            // Runs before the property assignments below, so the colours set here replace any the
            // XAML gives for the same properties.
            this.InitializeComponent();
            // Hides the bar only when this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            this.BackgroundColor = Color.FromHex("#2D2C2C");
            this.SelectedTabColor = Color.FromHex("#ff5f5f");
            this.UnselectedTabColor = Color.FromHex("#C4C4C4");

            // Tabs appear in the order they are added, so Hiragana comes before Katakana.
            this.Children.Add(new Hiragana()
            {
                Title = "Hiragana",
                IconImageSource = "iconTabbedPageHiragana.png"
            });
            this.Children.Add(new Katakana()
            {
                Title = "Katakana",
                IconImageSource = "iconTabbedPageKatakana.png"
            });
        }
    }
}
