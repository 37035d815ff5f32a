/*
 * Shows a splash screen as the launcher and opens MainActivity after a three-second wait. OnResume
 * starts that wait with a new cancellation source, and OnPause cancels it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Beta_0_JP.Droid
{
    /// <summary>
    /// NoHistory keeps this splash off the back stack, so pressing back from MainActivity does not
    /// return here.
    /// </summary>
    [Activity(Label = "Kana\nPractice", MainLauncher = true, Theme = "@style/MyTheme.Splash", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        
        NoHistory = true)]
    public class JPWelnovo : Activity
    {
        CancellationTokenSource startup;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            // A fresh source per resume keeps a token cancelled by an earlier pause from blocking
            // this start.
            startup = new CancellationTokenSource();
            await SimulateStartup(startup.Token);
        }

        protected override void OnPause()
        {
            startup.Cancel();
            base.OnPause();
        }

        async Task SimulateStartup(CancellationToken token)
        {
            // Runs on every resume, so the three-second wait restarts after each return to the
            // foreground; OnPause cancels the wait before, so MainActivity starts once.
            await Task.Delay(TimeSpan.FromSeconds(3));
            // The delay itself ignores the token, so cancellation takes effect only through this
            // check once the wait ends.
            if (!token.IsCancellationRequested)
            {
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            }
        }
    }
}
