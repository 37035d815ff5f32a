/*
 * Hosts the Xamarin.Forms App in an Android activity titled Kana Practice; OnCreate initializes
 * Forms with this activity before loading App.
 */
using Android.App;
using Android.OS;

namespace Beta_0_JP.Droid
{
    [Activity(Label = "Kana Practice", Theme = "@style/MainTheme")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }
    }
}
