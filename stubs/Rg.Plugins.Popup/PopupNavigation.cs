// Replacement for the Rg.Plugins.Popup plug-in: the stack of open popups.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<PopupPage> popupStack = new List<PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        /// <summary>
        /// The open popups, the top one last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => popupStack;

        /// <summary>
        /// Shows the page over the current one; the task ends once it is shown.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            popupStack.Add(page);
            page.IsPlatformEnabled = true;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Closes the top popup, so the page under it is shown again.
        /// </summary>
        public Task PopAsync(bool animate = true)
        {
            if (popupStack.Count > 0)
            {
                var page = popupStack[popupStack.Count - 1];
                popupStack.RemoveAt(popupStack.Count - 1);
                page.SendDisappearing();
                page.IsPlatformEnabled = false;
            }
            return Task.CompletedTask;
        }
    }
}
