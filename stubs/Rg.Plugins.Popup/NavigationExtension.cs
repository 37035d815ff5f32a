// Replacement for the Rg.Plugins.Popup plug-in: popup calls on a page's Navigation.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
