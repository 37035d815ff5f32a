// Replacement for the Rg.Plugins.Popup plug-in: the page type of a popup.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A page shown over the current page by PopupNavigation rather than pushed on a NavigationPage.
    /// </summary>
    public class PopupPage : ContentPage
    {
    }
}
