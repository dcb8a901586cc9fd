// The host's part of the Android stand-in: the phone that the app runs on, and the person who taps
// it. It starts the app as Android would (AndroidHost.Launch on the main looper), waits until the
// app has nothing left to do, prints the top screen as text, and carries out typed commands on it.
// It holds nothing of the app: every screen is read from the stand-in's views.
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Launcher
{
    public sealed class Phone
    {
        /// <summary>How long the app must be quiet (no main-thread work, no web request) to count as settled.</summary>
        public static TimeSpan QuietTime { get; set; } = TimeSpan.FromMilliseconds(400);
        public static TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(30);

        public const string Commands =
            "tap ID[#N]|\"text\" · longtap ID[#N]|\"text\" · type ID[#N] text · row [LIST] N · longrow [LIST] N · scroll [LIST] · " +
            "menu NAME · dialog BUTTON|ITEM · pick FILE... · back · rotate · restart · wait [ms] · screen · tree · quit";

        private readonly ScreenText _screen = new ScreenText();
        private Assembly _app;

        static Phone() => HttpWatch.Start();

        /// <summary>The activity on top, or null before the start.</summary>
        public Activity Top => ActivityStack.Current;

        /// <summary>Runs before each start of the app: where the phone runs in another program's process
        /// (a test), that program puts back what a new process of the app would start with.</summary>
        public Action BeforeLaunch { get; set; }

        /// <summary>Starts the app in the assembly as Android does: the application, then the launcher activity.</summary>
        public void Launch(Assembly app)
        {
            _app = app;
            BeforeLaunch?.Invoke();
            OnMain(() => AndroidHost.Launch(app));
            WaitIdle();
        }

        /// <summary>Ends the app's process as Android does when it is swiped away: every activity is gone.</summary>
        public void Close()
        {
            OnMain(() =>
            {
                try { ActivityStack.Clear(); }
                catch (Exception e) { lock (Looper.Crashes) Looper.Crashes.Add(e); }
            });
            WaitIdle();
        }

        /// <summary>Runs work on the main thread and waits for it, as a touch does.</summary>
        public T OnMain<T>(Func<T> work)
        {
            if (Looper.MainLooper.IsCurrentThread) return work();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            new Handler(Looper.MainLooper).Post(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.WaitAsync(MaxWait).GetAwaiter().GetResult();
        }

        public void OnMain(Action work) => OnMain(() => { work(); return true; });

        /// <summary>Waits until the main thread has been idle, no web request has been open and no queued worker
        /// task has waited to start for QuietTime.</summary>
        public void WaitIdle(TimeSpan? max = null)
        {
            var until = DateTime.UtcNow + (max ?? MaxWait);
            var quietSince = DateTime.UtcNow;
            while (DateTime.UtcNow < until)
            {
                Thread.Sleep(50);
                if (!Looper.MainLooper.IsIdleFor(TimeSpan.FromMilliseconds(50)) || HttpWatch.Open > 0 || ThreadPool.PendingWorkItemCount > 0) quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince >= QuietTime) return;
            }
        }

        /// <summary>Waits until the condition holds on the main thread; false when it never did.</summary>
        public bool WaitFor(Func<bool> condition, TimeSpan? max = null)
        {
            var until = DateTime.UtcNow + (max ?? MaxWait);
            while (DateTime.UtcNow < until)
            {
                if (OnMain(condition)) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>The top screen as text: what changed since the last call (toasts, intents, crashes) included.</summary>
        public string Screen() => OnMain(() => _screen.Render());

        /// <summary>True when a view, dialog title or dialog message on the top screen shows the text.</summary>
        public bool Shows(string text) => OnMain(() => ScreenText.VisibleViews().Any(v => ScreenText.TextOf(v)?.Contains(text, StringComparison.OrdinalIgnoreCase) == true)
                                                        || Dialog.Showing.Any(d => (d.ShownTitle + " " + d.ShownMessage).Contains(text, StringComparison.OrdinalIgnoreCase)));

        /// <summary>Carries out one typed command, waits for the app to settle and returns the screen.</summary>
        public string Run(string line)
        {
            var words = Split(line);
            if (words.Count == 0) return Screen();
            var rest = words.Skip(1).ToList();
            switch (words[0].ToLowerInvariant())
            {
                case "tap": Touch(() => Click(Find(Join(rest)), longClick: false)); break;
                case "longtap": Touch(() => Click(Find(Join(rest)), longClick: true)); break;
                case "type": Touch(() => Type(rest[0], Join(rest.Skip(1)))); break;
                case "row": Touch(() => Row(rest, longClick: false)); break;
                case "longrow": Touch(() => Row(rest, longClick: true)); break;
                case "scroll": Touch(() => ScrollToEnd(rest)); break;
                case "menu": Touch(() => Menu(Join(rest))); break;
                case "dialog": Touch(() => DialogButton(Join(rest))); break;
                case "pick": OnMain(() => ActivityStack.PickedFiles.AddRange(rest)); break;
                case "back": OnMain(Back); break;
                case "rotate": OnMain(Rotate); break;
                case "restart": Close(); Launch(_app); break;
                case "wait": Thread.Sleep(rest.Count > 0 ? int.Parse(rest[0]) : 1000); break;
                case "screen": break;
                case "tree": return OnMain(() => ScreenText.Tree(Dialog.Showing.LastOrDefault()?.Window.DecorView ?? Top?.Window.DecorView));
                default: throw new ArgumentException("unknown command: " + words[0] + "\ncommands: " + Commands);
            }
            WaitIdle();
            return Screen();
        }

        /// <summary>A person waits for what they want to touch to show: the touch is tried again while the screen lacks it, up to MaxWait.</summary>
        private void Touch(Action touch)
        {
            var until = DateTime.UtcNow + MaxWait;
            while (true)
            {
                try { OnMain(touch); return; }
                catch (NotOnScreenException) when (DateTime.UtcNow < until) { Thread.Sleep(100); }
                catch (NotOnScreenException e) { throw new NotOnScreenException(e.Message + "\n" + Screen()); }
            }
        }

        private static string Join(IEnumerable<string> words) => string.Join(" ", words);

        private static List<string> Split(string line)
        {
            var words = new List<string>();
            var current = new System.Text.StringBuilder();
            var quoted = false;
            foreach (var c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (current.Length > 0) { words.Add(current.ToString()); current.Clear(); }
                    continue;
                }
                current.Append(c);
            }
            if (current.Length > 0) words.Add(current.ToString());
            return words;
        }

        // ---- finding views

        /// <summary>The visible view with the id name ("ID#N": the Nth with it, from 0, as rows repeat ids), or else the one
        /// whose text is the target (dialogs and popups first).</summary>
        private static View Find(string target)
        {
            var views = ScreenText.VisibleViews().ToList();
            var nth = System.Text.RegularExpressions.Regex.Match(target, @"^(\w+)#(\d+)$");
            var byId = nth.Success ? views.Where(v => ScreenText.IdName(v) == nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value))
                                   : views.FirstOrDefault(v => ScreenText.IdName(v) == target);
            if (byId != null) return byId;
            var byText = views.FirstOrDefault(v => string.Equals(ScreenText.TextOf(v)?.Trim(), target, StringComparison.OrdinalIgnoreCase))
                         ?? views.FirstOrDefault(v => ScreenText.TextOf(v)?.Contains(target, StringComparison.OrdinalIgnoreCase) == true);
            return byText ?? throw new NotOnScreenException("no view on the screen with the id or text " + target);
        }

        private static void Click(View view, bool longClick)
        {
            // A text is tapped where it lies: the nearest view that takes the tap handles it.
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (longClick) { if (v.PerformLongClick()) return; }
                else if (TakesClick(v)) { v.PerformClick(); return; }
                if (v.Parent is RecyclerView recycler && recycler.GetChildViewHolder(v) != null) break;
                if (v.Parent is AdapterView list)
                {
                    var position = Enumerable.Range(0, list.ChildCount).First(i => list.GetChildAt(i) == v);
                    if (longClick) list.PerformItemLongClick(v, position, position);
                    else list.PerformItemClick(v, position, position);
                    return;
                }
            }
            if (longClick) return;
            // Nothing takes a click: the finger's touch goes to the first view under it that takes
            // touches (a photo that reacts to a single tap).
            foreach (var v in ScreenText.Descendants(view))
                if (Touch(v, MotionEventActions.Down)) { Touch(v, MotionEventActions.Up); return; }
        }

        private static bool Touch(View view, MotionEventActions action) =>
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, view.Width / 2f, view.Height / 2f, 0));

        private static bool TakesClick(View v) => v.HasOnClickListeners || v is CompoundButton || v is Google.Android.Material.Tabs.TabLayout.TabView;

        private void Type(string target, string text)
        {
            var view = Find(target);
            switch (view)
            {
                case AndroidX.AppCompat.Widget.SearchView search: search.SetQuery(text, true); break;
                case TextView field: field.RequestFocus(); field.Text = text; break;
                default:
                    var inner = ScreenText.Descendants(view).OfType<EditText>().FirstOrDefault()
                                ?? throw new ArgumentException(target + " is no text field");
                    inner.RequestFocus();
                    inner.Text = text;
                    break;
            }
        }

        private void Row(List<string> words, bool longClick)
        {
            var number = int.Parse(words.Last());
            var lists = ScreenText.VisibleViews().Where(v => v is RecyclerView || v is AdapterView).ToList();
            var list = words.Count > 1 ? lists.FirstOrDefault(v => ScreenText.IdName(v) == words[0]) ?? throw new NotOnScreenException("no list " + words[0])
                                       : lists.FirstOrDefault(v => ((ViewGroup)v).ChildCount > number) ?? throw new NotOnScreenException("no list with a row " + number);
            switch (list)
            {
                case RecyclerView recycler:
                    var holder = recycler.FindViewHolderForAdapterPosition(number) ?? throw new NotOnScreenException("no row " + number);
                    Click(holder.ItemView, longClick);
                    break;
                case AdapterView adapterView:
                    var row = adapterView.GetChildAt(number) ?? throw new NotOnScreenException("no row " + number);
                    if (longClick) adapterView.PerformItemLongClick(row, number, number);
                    else if (!adapterView.PerformItemClick(row, number, number)) Click(row, false);
                    break;
            }
        }

        /// <summary>A swipe up that scrolls the list (the first on the screen where no id is given) to its last row.</summary>
        private static void ScrollToEnd(List<string> words)
        {
            var lists = ScreenText.VisibleViews().OfType<RecyclerView>().ToList();
            var list = words.Count > 0 ? lists.FirstOrDefault(v => ScreenText.IdName(v) == words[0]) ?? throw new NotOnScreenException("no list " + words[0])
                                       : lists.FirstOrDefault() ?? throw new NotOnScreenException("no list on the screen");
            list.PerformScroll(0, list.Height, list.GetAdapter()?.ItemCount - 1 ?? 0);
        }

        private void Menu(string name)
        {
            bool Matches(IMenuItem item) => string.Equals(item.TitleFormatted?.ToString(), name, StringComparison.OrdinalIgnoreCase) || ScreenText.NameOfId(item.ItemId) == name;

            var popup = PopupMenu.Showing.LastOrDefault();
            if (popup != null && ScreenText.Items(popup.Menu).FirstOrDefault(Matches) is IMenuItem popupItem) { popup.PerformItemClick(popupItem); return; }

            foreach (var view in ScreenText.VisibleViews())
            {
                switch (view)
                {
                    case AndroidX.AppCompat.Widget.Toolbar toolbar when ScreenText.Items(toolbar.Menu).FirstOrDefault(Matches) is IMenuItem item:
                        toolbar.PerformMenuItemClick(item);
                        return;
                    case Google.Android.Material.Tabs.TabLayout tabs:
                        for (var i = 0; i < tabs.TabCount; i++)
                            if (string.Equals(tabs.GetTabAt(i).Text, name, StringComparison.OrdinalIgnoreCase)) { tabs.GetTabAt(i).Select(); return; }
                        break;
                }
            }

            var top = Top ?? throw new InvalidOperationException("the app is not running");
            var option = ScreenText.Items(top.OptionsMenu).FirstOrDefault(Matches);
            if (option != null) { top.PerformOptionsItemSelected(option); return; }
            if (name == "up" || name == "home")
            {
                var toolbar = ScreenText.VisibleViews().OfType<AndroidX.AppCompat.Widget.Toolbar>().FirstOrDefault();
                if (toolbar != null) toolbar.PerformNavigationClick();
                else top.PerformOptionsItemSelected(new Android.Views.MenuItem(Android.Resource.Id.Home, 0, "home"));
                return;
            }
            throw new NotOnScreenException("no menu item, tab or toolbar item " + name);
        }

        private static void DialogButton(string name)
        {
            var dialog = Dialog.Showing.LastOrDefault() ?? throw new NotOnScreenException("no dialog is showing");
            var which = name.ToLowerInvariant() switch { "positive" or "ok" => -1, "negative" or "cancel" => -2, "neutral" => -3, _ => 0 };
            if (which != 0 && dialog.ShownButtons.ContainsKey(which)) { dialog.PerformButtonClick(which); return; }
            var button = dialog.ShownButtons.FirstOrDefault(b => string.Equals(b.Value, name, StringComparison.OrdinalIgnoreCase));
            if (button.Value != null) { dialog.PerformButtonClick(button.Key); return; }
            var items = dialog.ShownItems.ToList();
            var index = items.FindIndex(i => string.Equals(i, name, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(name, out var number)) index = number;
            if (index >= 0 && index < items.Count) { dialog.PerformItemClick(index); return; }
            // A dialog built from a layout: its buttons are views.
            var view = ScreenText.Descendants(dialog.Window.DecorView).FirstOrDefault(v => ScreenText.IdName(v) == name || string.Equals(ScreenText.TextOf(v)?.Trim(), name, StringComparison.OrdinalIgnoreCase))
                       ?? throw new NotOnScreenException("the dialog has no button or item " + name);
            Click(view, false);
        }

        private void Back()
        {
            var dialog = Dialog.Showing.LastOrDefault();
            if (dialog != null) { if (dialog.Cancelable) dialog.Cancel(); return; }
            var popup = PopupWindow.Showing.LastOrDefault();
            if (popup != null) { popup.Dismiss(); return; }
            Top?.PerformBackPressed();
        }

        private void Rotate()
        {
            // The phone is turned: width and height swap, and the activity handles the change itself.
            var configuration = Top.Resources.Configuration;
            configuration.Orientation = configuration.Orientation == Android.Content.Res.Orientation.Landscape
                ? Android.Content.Res.Orientation.Portrait
                : Android.Content.Res.Orientation.Landscape;
            (configuration.ScreenWidthDp, configuration.ScreenHeightDp) = (configuration.ScreenHeightDp, configuration.ScreenWidthDp);
            Top.PerformConfigurationChanged(configuration);
        }
    }

    /// <summary>What a command wants to touch is not on the screen (yet).</summary>
    public sealed class NotOnScreenException : ArgumentException
    {
        public NotOnScreenException(string message) : base(message) { }
    }

    /// <summary>Counts the app's web requests that have not been answered yet.</summary>
    internal sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int _open;
        public static int Open => Volatile.Read(ref _open);
        public static void Start() => DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this, (_, _, _) => true);
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _open);
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop") Interlocked.Decrement(ref _open);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
