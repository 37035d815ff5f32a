/*
 * Sets up the application and gives it one shared data repository. On first use of Database, the
 * database file is copied from a resource embedded in the assembly into local application data,
 * unless it is already there. That path is then wrapped in an AsyncRepository, which later calls
 * reuse. The constructor forces the light theme and sets a navigation root page.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Security.Cryptography.X509Certificates;

namespace Beta_0_JP
{
    public partial class App : Application
    {
        /// <summary>
        /// Names both the local file and, with the "Beta_0_JP." prefix, the embedded resource.
        /// </summary>
        public const string DATABASE_NAME = "JapanAlphabet01.db";
        public static AsyncRepository database;
        public static AsyncRepository Database
        {
            get
            {
                // Built on first access and cached in the public field for every later call.
                if (database == null)
                {
                    var filepath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DATABASE_NAME);
                    // Copying only when absent keeps data already written locally across launches.
                    if (!System.IO.File.Exists(filepath))
                    {
                        using (var stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("Beta_0_JP." + DATABASE_NAME))
                        {
                            using (var newStream = new System.IO.FileStream(filepath, System.IO.FileMode.OpenOrCreate))
                            {
                                stream.CopyTo(newStream);
                                newStream.Flush();
                            }
                        }
                    }

                    database = new AsyncRepository(filepath);
                }
                return database;
            }
        }

        public App()
        {
            InitializeComponent();
            // Overrides the device's dark or light setting.
            Xamarin.Forms.Application.Current.UserAppTheme = OSAppTheme.Light;
            // Wrapping in NavigationPage lets pages be pushed onto a navigation stack.
            MainPage = new NavigationPage(new MainPage());
        }

        /// <summary>
        /// These lifecycle hooks do nothing on start, sleep or resume.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
