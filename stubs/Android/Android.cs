// Stand-in for the Android types that the head calls; the stand-in phone (Phone.cs) runs them.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        /// <summary>
        /// The back button; by default it finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void StartActivity(Intent intent)
        {
            Phone.Current.StartActivity(intent.Type);
        }

        public void Finish()
        {
            Phone.Current.Finish(this);
        }

        internal void Create()
        {
            OnCreate(null);
        }

        internal void Resume()
        {
            OnResume();
        }

        internal void Pause()
        {
            OnPause();
        }
    }

    public class Application : Context
    {
        /// <summary>
        /// The app's context, set by the phone before the first activity starts.
        /// </summary>
        public static Context Context { get; internal set; }
    }
}

namespace Android.Content
{
    public class Context
    {
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            Type = type;
        }

        internal Type Type { get; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Maps library resource ids to the app's; this phone has no library resources, so there is nothing to map.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
