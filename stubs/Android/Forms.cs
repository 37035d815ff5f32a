// Stand-in for Xamarin.Forms's Android renderer (Xamarin.Forms.Platform.Android): Forms.Init and the activity that
// shows an Application on the stand-in phone (Phone.cs).
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object alerts = new object();

        public static void Init(Context activity, Bundle bundle)
        {
            // DependencyService scans the loaded assemblies once; the XAML resources loader lives in Xamarin.Forms.Xaml,
            // which naming one of its types loads.
            _ = typeof(Xaml.Extensions).Assembly;
            Device.PlatformServices = new PhonePlatformServices();
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(alerts, Page.AlertSignalName, (page, args) => Phone.Current.ShowAlert(args));
        }

        class PhoneSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        /// <summary>
        /// The members that the app reaches; the rest throw.
        /// </summary>
        class PhonePlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Phone.Current.IsMainThread;

            /// <summary>
            /// Always Light here, where Android's renderer follows the phone's light or dark system
            /// setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                Phone.Current.Post(state => action(), null);
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// Only prints the address to the terminal; on Android, Xamarin.Forms starts an
            /// activity to view it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                Console.WriteLine("~ open " + uri);
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Phone.Current.StartTimer(interval, callback);
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Throws here, while Android's renderer returns a ticker that drives Forms animations.
            /// </summary>
            public Ticker CreateTicker() => throw new NotImplementedException();

            public string GetHash(string input) => throw new NotImplementedException();

            public string GetMD5Hash(string input) => throw new NotImplementedException();

            public Task<System.IO.Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotImplementedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotImplementedException();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotImplementedException();

            public void QuitApplication() => throw new NotImplementedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        internal Application Application { get; private set; }

        protected void LoadApplication(Application application)
        {
            Application = application;
            application.SendStart();
            Phone.Current.Show(application.MainPage);
        }

        /// <summary>
        /// The back button goes to the shown page first, as Xamarin.Forms's renderer does.
        /// </summary>
        public override void OnBackPressed()
        {
            if (Application?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }
    }
}
