// The start command: a stand-in phone that opens the app's launcher activity and shows its pages on the terminal.
using System;
using System.Reflection;

namespace Phone
{
    static class Program
    {
        static int Main()
        {
            try
            {
                Android.App.Phone.Start(Assembly.Load("Beta_0_JP.Droid")).Run(Console.In, Console.IsInputRedirected);
                return 0;
            }
            catch (Exception crash)
            {
                Console.Error.WriteLine(crash);
                return 1;
            }
        }
    }
}
