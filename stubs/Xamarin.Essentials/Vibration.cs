// Stand-in for the phone's platform build of Xamarin.Essentials: the phone's vibration, shown on the terminal.
using System;

namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration)
        {
            Console.WriteLine("~ vibrate " + (int)duration.TotalMilliseconds + " ms");
        }
    }
}
