// Stand-in for an Android phone and for the part of Xamarin.Forms's Android renderer that shows pages: it runs the
// app's activities on one main thread and shows the shown page as text on the terminal (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    /// <summary>
    /// The phone. Its SynchronizationContext posts to the one main thread, so await in a page resumes there.
    /// </summary>
    public sealed class Phone : SynchronizationContext
    {
        /// <summary>
        /// Hides the base Current, so Phone.Current is the last started phone on any thread, unlike
        /// SynchronizationContext.Current, which is set per thread.
        /// </summary>
        public static new Phone Current { get; private set; }

        readonly object gate = new object();
        readonly Queue<Action> work = new Queue<Action>();
        readonly List<Activity> activities = new List<Activity>();
        readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly Dictionary<Page, Page> shownChild = new Dictionary<Page, Page>();
        readonly List<object> targets = new List<object>();
        readonly Thread mainThread;
        int busy;
        bool ended;
        Exception crash;
        AlertArguments alert;
        string lastScreen;

        Phone()
        {
            mainThread = new Thread(Loop) { IsBackground = true, Name = "main" };
        }

        /// <summary>
        /// Opens the app: the activity of the head assembly marked MainLauncher = true.
        /// </summary>
        public static Phone Start(Assembly head)
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify));
            var launcher = head.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var phone = Current = new Phone();
            Application.Context = new Content.Context();
            phone.mainThread.Start();
            phone.StartActivity(launcher);
            return phone;
        }

        public bool Ended
        {
            get { lock (gate) return ended; }
        }

        internal bool IsMainThread => Thread.CurrentThread == mainThread;

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (work.Count == 0 && !ended)
                    {
                        Monitor.Wait(gate);
                    }
                    if (ended)
                    {
                        return;
                    }
                    next = work.Dequeue();
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // An exception on the main thread ends the phone, as an uncaught one ends an
                    // Android app, but it is kept so that ThrowCrash can rethrow it on the thread
                    // waiting in Invoke or WaitSettled.
                    lock (gate)
                    {
                        crash = e;
                        ended = true;
                        Monitor.PulseAll(gate);
                    }
                    return;
                }
                Completed();
            }
        }

        void Started()
        {
            lock (gate) busy++;
        }

        void Completed()
        {
            lock (gate)
            {
                busy--;
                Monitor.PulseAll(gate);
            }
        }

        void End()
        {
            lock (gate)
            {
                ended = true;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The base class queues to the thread pool; here the item goes to the one main thread,
        /// counts as busy until Loop has run it, and is dropped without error once the phone has
        /// ended.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                if (ended)
                {
                    return;
                }
                work.Enqueue(() => d(state));
                busy++;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// The base class runs the callback at once on the calling thread; here a call from another
        /// thread runs on the main thread, the caller waits, and a main-thread crash is rethrown to
        /// it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
            }
            else
            {
                Invoke(() => d(state));
            }
        }

        /// <summary>
        /// The base class does nothing here; the phone counts each operation, such as a running
        /// async void method, as busy, so WaitSettled waits until the matching OperationCompleted.
        /// </summary>
        public override void OperationStarted() => Started();

        public override void OperationCompleted() => Completed();

        /// <summary>
        /// Returns this same phone, where the base class returns a new instance, so every captured
        /// copy posts to the one queue and adds to the same busy count.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>
        /// Runs the action on the main thread and waits for it.
        /// </summary>
        void Invoke(Action action)
        {
            using (var done = new ManualResetEventSlim())
            {
                Post(state =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        done.Set();
                    }
                }, null);
                while (!done.Wait(20) && !Ended)
                {
                }
            }
            ThrowCrash();
        }

        void ThrowCrash()
        {
            lock (gate)
            {
                if (crash != null)
                {
                    ExceptionDispatchInfo.Capture(crash).Throw();
                }
            }
        }

        /// <summary>
        /// A real timer that posts its callback to the main thread, again while the callback returns true.
        /// </summary>
        internal void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Started();
            Timer timer = null;
            timer = new Timer(_ => Post(state =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                lock (gate) timers.Remove(timer);
                timer.Dispose();
                Completed();
            }, null));
            lock (gate) timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Waits until the app has settled: nothing queued or running, no timer pending and no async void handler
        /// still running, or an alert waiting for an answer.
        /// </summary>
        void WaitSettled()
        {
            lock (gate)
            {
                while (!ended && busy > 0 && alert == null)
                {
                    Monitor.Wait(gate);
                }
            }
            ThrowCrash();
        }

        /// <summary>
        /// Android stops the previous activity after pausing it; here it is only paused. A
        /// NoHistory activity leaves the stack as soon as another starts, as Android drops it once
        /// the user navigates away.
        /// </summary>
        internal void StartActivity(Type type)
        {
            Post(state =>
            {
                var top = activities.LastOrDefault();
                top?.Pause();
                if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                {
                    activities.Remove(top);
                }
                var activity = (Activity)Activator.CreateInstance(type);
                activities.Add(activity);
                Console.WriteLine("~ start " + type.Name);
                activity.Create();
                activity.Resume();
            }, null);
        }

        /// <summary>
        /// Only pauses and removes the activity, where Android also stops and destroys it; once the
        /// last activity is gone the whole phone ends instead of returning to a home screen.
        /// </summary>
        internal void Finish(Activity activity)
        {
            activity.Pause();
            activities.Remove(activity);
            if (activities.Count == 0)
            {
                End();
            }
            else
            {
                activities[activities.Count - 1].Resume();
            }
        }

        internal void ShowAlert(AlertArguments arguments)
        {
            lock (gate)
            {
                alert = arguments;
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// Shows a page as Android's renderer does: platform-enabled, Appearing sent, and its navigation and tab
        /// changes followed.
        /// </summary>
        internal void Show(Page page)
        {
            for (var shown = page; shown != null; shown = (shown as IPageContainer<Page>)?.CurrentPage)
            {
                shown.IsPlatformEnabled = true;
                if (shown is IPageContainer<Page> container)
                {
                    if (!shownChild.ContainsKey(shown))
                    {
                        Follow(shown);
                    }
                    shownChild[shown] = container.CurrentPage;
                }
            }
            page.SendAppearing();
        }

        void Follow(Page container)
        {
            if (container is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) => Change(navigation);
                navigation.Popped += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    shownChild[navigation] = navigation.CurrentPage;
                    Show(navigation.CurrentPage);
                };
            }
            else if (container is MultiPage<Page> tabs)
            {
                tabs.CurrentPageChanged += (sender, e) => Change(tabs);
            }
        }

        void Change(Page container)
        {
            shownChild[container]?.SendDisappearing();
            shownChild[container] = ((IPageContainer<Page>)container).CurrentPage;
            Show(shownChild[container]);
        }

        /// <summary>
        /// The screen once the app has settled: the shown page, a grid row to a line, and a waiting alert.
        /// </summary>
        public string Screen()
        {
            WaitSettled();
            string screen = null;
            Invoke(() => screen = Render());
            return screen;
        }

        string Render()
        {
            targets.Clear();
            var lines = new List<string>();
            var activity = activities.LastOrDefault();
            Page page = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (page == null && activity is FormsAppCompatActivity forms)
            {
                page = forms.Application?.MainPage;
            }
            while (page is NavigationPage navigation)
            {
                page = navigation.CurrentPage;
            }
            if (page == null)
            {
                return "== " + activity?.GetType().Name;
            }
            var header = "== " + page.GetType().Name;
            if (page is TabbedPage tabs)
            {
                foreach (var tab in tabs.Children)
                {
                    header += " " + Target(tab) + " " + tab.Title + (tab == tabs.CurrentPage ? "*" : "");
                }
                page = tabs.CurrentPage;
            }
            lines.Add(header);
            lines.AddRange(Lines(page));
            var waiting = alert;
            if (waiting != null)
            {
                lines.Add("!! " + waiting.Title + ": " + waiting.Message + (waiting.Accept == null ? "" : " [" + waiting.Accept + "]") + " [" + waiting.Cancel + "]");
            }
            return string.Join(Environment.NewLine, lines);
        }

        List<string> Lines(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
            {
                return lines;
            }
            switch (element)
            {
                case ContentPage page:
                    return Lines(page.Content);
                case Grid grid:
                    foreach (var row in grid.Children.GroupBy(Grid.GetRow).OrderBy(r => r.Key))
                    {
                        var line = new List<string>();
                        foreach (var child in row.OrderBy(Grid.GetColumn))
                        {
                            var inner = Lines(child);
                            if (inner.Count > 1)
                            {
                                if (line.Count > 0)
                                {
                                    lines.Add(string.Join(" ", line));
                                    line.Clear();
                                }
                                lines.AddRange(inner);
                            }
                            else
                            {
                                line.AddRange(inner);
                            }
                        }
                        if (line.Count > 0)
                        {
                            lines.Add(string.Join(" ", line));
                        }
                    }
                    break;
                case ScrollView scroll:
                    return Lines(scroll.Content);
                case ContentView content:
                    return Lines(content.Content);
                case Label label:
                    var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    if (!string.IsNullOrWhiteSpace(text) && label.TextColor.A != 0)
                    {
                        lines.Add(text.Replace(Environment.NewLine, " ").Replace("\n", " "));
                    }
                    break;
                case Button button:
                    if (button.IsEnabled)
                    {
                        var shown = !string.IsNullOrEmpty(button.Text) ? button.Text : (button.ImageSource as FileImageSource)?.File ?? "(button)";
                        lines.Add(Target(button) + " " + shown + Colour(button.TextColor));
                    }
                    else if (!string.IsNullOrEmpty(button.Text))
                    {
                        lines.Add("(" + button.Text + ")");
                    }
                    break;
                case CheckBox box:
                    lines.Add(Target(box) + (box.IsChecked ? " [x]" : " [ ]"));
                    break;
                case Entry entry:
                    lines.Add(Target(entry) + " \"" + entry.Text + "\"");
                    break;
                case Image image:
                    if (image.Source is FileImageSource file)
                    {
                        lines.Add(file.File);
                    }
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        lines.Add("(busy)");
                    }
                    break;
            }
            return lines;
        }

        string Target(object target)
        {
            targets.Add(target);
            return "[" + targets.Count + "]";
        }

        static string Colour(Color colour)
        {
            if (colour.IsDefault || colour == Color.White)
            {
                return "";
            }
            return string.Format(" #{0:X2}{1:X2}{2:X2}", (int)Math.Round(colour.R * 255), (int)Math.Round(colour.G * 255), (int)Math.Round(colour.B * 255));
        }

        /// <summary>
        /// Runs one command once the app has settled: tap N, type N TEXT, enter N, back, an alert's button text or
        /// quit. The numbers are those of the screen as it is now. Returns once the app has settled again, so the
        /// timers and database writes that the command started are done.
        /// </summary>
        public void Do(string command)
        {
            WaitSettled();
            var words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Ended)
            {
                return;
            }
            Invoke(() =>
            {
                Render();
                var waiting = alert;
                if (words[0] == "quit")
                {
                    End();
                }
                else if (words[0] == "back")
                {
                    if (waiting != null)
                    {
                        Answer(waiting, false);
                    }
                    else
                    {
                        activities.LastOrDefault()?.OnBackPressed();
                    }
                }
                else if (waiting != null)
                {
                    var text = command.Trim();
                    if (text == waiting.Accept || text == waiting.Cancel)
                    {
                        Answer(waiting, text == waiting.Accept);
                    }
                    else
                    {
                        Console.WriteLine("? answer the alert first");
                    }
                }
                else if (words.Length < 2 || !int.TryParse(words[1], out var number) || number < 1 || number > targets.Count)
                {
                    Console.WriteLine("? no such command or number: " + command);
                }
                else
                {
                    Act(words[0], targets[number - 1], words.Length > 2 ? words[2] : "");
                }
            });
            WaitSettled();
        }

        void Answer(AlertArguments waiting, bool result)
        {
            lock (gate) alert = null;
            waiting.SetResult(result);
        }

        void Act(string verb, object target, string text)
        {
            if (verb == "tap" && target is Button button)
            {
                button.SendClicked();
            }
            else if (verb == "tap" && target is CheckBox box)
            {
                box.IsChecked = !box.IsChecked;
            }
            else if (verb == "tap" && target is Page tab && tab.Parent is TabbedPage tabs)
            {
                tabs.CurrentPage = tab;
            }
            else if (verb == "type" && target is Entry typed)
            {
                typed.Text = text;
            }
            else if (verb == "enter" && target is Entry entered)
            {
                entered.SendCompleted();
            }
            else
            {
                Console.WriteLine("? cannot " + verb + " that");
            }
        }

        /// <summary>
        /// The terminal session: prints the screen whenever it changed and reads one command a line, until quit, the
        /// end of input or the last activity finishing. A crash on the main thread is thrown here.
        /// </summary>
        public void Run(TextReader input, bool echo)
        {
            while (true)
            {
                var screen = Screen();
                if (Ended)
                {
                    return;
                }
                if (screen != lastScreen)
                {
                    Console.WriteLine(screen);
                    lastScreen = screen;
                }
                var line = input.ReadLine();
                if (line == null)
                {
                    End();
                    return;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                Do(line);
            }
        }
    }
}
