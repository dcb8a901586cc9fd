// The host's part of the Android stand-in: reads the top screen off the stand-in's views and writes
// it as text, as a person would read it: the activity and its fragments, the visible views with
// their id names, texts and states, list rows numbered, then dialogs, popups, menus, toasts, the
// intents that left the app and main-thread crashes since the last look.
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Launcher
{
    internal sealed class ScreenText
    {
        private int _toasts, _sent, _crashes;

        public static string NameOfId(int id) => id > 0 && ResourceTable.NameOf(id) is var name && name.Type == "id" ? name.Name : null;

        public static string IdName(View view) => view.Id > 0 ? NameOfId(view.Id) : null;

        public static string TextOf(View view) => view switch
        {
            TextView text => string.IsNullOrEmpty(text.Text) && view is EditText ? null : text.Text,
            AndroidX.AppCompat.Widget.Toolbar toolbar => toolbar.Title,
            _ => null
        };

        public static IEnumerable<IMenuItem> Items(IMenu menu)
        {
            for (var i = 0; i < (menu?.Size() ?? 0); i++)
                if (menu.GetItem(i).IsVisible) yield return menu.GetItem(i);
        }

        /// <summary>The view and the views under it that a person sees (only the page on screen of a pager).</summary>
        public static IEnumerable<View> Descendants(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is not ViewGroup group) yield break;
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (group is AndroidX.ViewPager.Widget.ViewPager pager && !pager.IsCurrentPage(child)) continue;
                foreach (var view in Descendants(child)) yield return view;
            }
        }

        /// <summary>What can be seen and touched: the newest dialog's views, the popups', then the top activity's.</summary>
        public static IEnumerable<View> VisibleViews()
        {
            // A dialog of an activity below the top one lies behind it.
            var dialog = Dialog.Showing.LastOrDefault(d => d.Context is not Activity owner || owner == ActivityStack.Current);
            if (dialog != null) return Descendants(dialog.Window.DecorView);
            var popups = PopupWindow.Showing.Select(p => p.ContentView).Concat(ListPopupWindow.Showing.Select(l => l.ListView)).SelectMany(Descendants).ToList();
            return popups.Concat(Descendants(ActivityStack.Current?.Window.DecorView));
        }

        public string Render()
        {
            var text = new StringBuilder();
            var top = ActivityStack.Current;
            if (top == null) text.AppendLine("(no activity: the app is not running)");
            else
            {
                text.Append("== ").Append(top.GetType().Name);
                if (!string.IsNullOrEmpty(top.Title)) text.Append(" \"").Append(top.Title).Append('"');
                if (top is AndroidX.Fragment.App.FragmentActivity fragments)
                {
                    var seen = Descendants(top.Window.DecorView).ToHashSet();
                    var shown = Fragments(fragments.SupportFragmentManager, seen).ToList();
                    if (shown.Count > 0) text.Append("  fragments: ").Append(string.Join(", ", shown));
                }
                text.AppendLine();
                var title = (top as AndroidX.AppCompat.App.AppCompatActivity)?.SupportActionBar?.Title;
                if (!string.IsNullOrEmpty(title)) text.Append("  action bar: \"").Append(title).AppendLine("\"");
                Write(text, top.Window.DecorView, "  ");
                var options = Items(top.OptionsMenu).Select(MenuItemText).ToList();
                if (options.Count > 0) text.Append("  options menu: ").AppendLine(string.Join(" | ", options));
            }

            foreach (var popup in PopupWindow.Showing)
            {
                text.AppendLine("-- popup");
                Write(text, popup.ContentView, "  ");
            }
            foreach (var list in ListPopupWindow.Showing)
            {
                text.AppendLine("-- list popup");
                for (var i = 0; i < (list.ListView?.ChildCount ?? 0); i++)
                    text.Append("  #").Append(i).Append(' ').AppendLine(RowText(list.ListView.GetChildAt(i)));
            }
            foreach (var menu in PopupMenu.Showing)
                text.Append("-- popup menu: ").AppendLine(string.Join(" | ", Items(menu.Menu).Select(MenuItemText)));
            foreach (var dialog in Dialog.Showing)
            {
                text.Append("-- dialog ").AppendLine(dialog.GetType().Name);
                if (!string.IsNullOrEmpty(dialog.ShownTitle)) text.Append("  title: \"").Append(dialog.ShownTitle).AppendLine("\"");
                if (!string.IsNullOrEmpty(dialog.ShownMessage)) text.Append("  message: \"").Append(dialog.ShownMessage).AppendLine("\"");
                Write(text, dialog.Window.DecorView, "  ");
                for (var i = 0; i < dialog.ShownItems.Count; i++) text.Append("  #").Append(i).Append(" \"").Append(dialog.ShownItems[i]).AppendLine("\"");
                if (dialog.ShownButtons.Count > 0)
                    text.Append("  buttons: ").AppendLine(string.Join(" | ", dialog.ShownButtons.OrderBy(b => b.Key).Select(b => $"{ButtonName(b.Key)} \"{b.Value}\"")));
            }

            List<Toast> toasts;
            lock (Toast.Shown) toasts = Toast.Shown.Skip(_toasts).ToList();
            _toasts += toasts.Count;
            foreach (var toast in toasts) text.Append("-- toast: \"").Append(toast.Text).AppendLine("\"");
            var sent = ActivityStack.Sent.Skip(_sent).ToList();
            _sent += sent.Count;
            foreach (var intent in sent) text.Append("-- left the app: ").Append(intent.Action).Append(' ').AppendLine(intent.Data?.ToString() ?? "");
            List<Exception> crashes;
            lock (Looper.Crashes) crashes = Looper.Crashes.Skip(_crashes).ToList();
            _crashes += crashes.Count;
            foreach (var crash in crashes) text.Append("-- CRASH: ").AppendLine(crash.GetType().Name + ": " + crash.Message);
            return text.ToString();
        }

        /// <summary>Every view under the root, seen or not, with its type: for finding out why something does not show.</summary>
        public static string Tree(View root, string indent = "")
        {
            if (root == null) return "";
            var text = new StringBuilder(indent).Append(root.GetType().Name);
            if (IdName(root) is string id) text.Append(" [").Append(id).Append(']');
            if (root.Visibility != ViewStates.Visible) text.Append(" (").Append(root.Visibility).Append(')');
            if (TextOf(root) is string label) text.Append(" \"").Append(label).Append('"');
            text.AppendLine();
            if (root is ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++) text.Append(Tree(group.GetChildAt(i), indent + "  "));
            return text.ToString();
        }

        private static string ButtonName(int which) => which switch { -1 => "positive", -2 => "negative", -3 => "neutral", _ => which.ToString() };

        private static string MenuItemText(IMenuItem item) => $"{item.TitleFormatted}" + (NameOfId(item.ItemId) is string id ? $" [{id}]" : "") + (item.IsChecked ? " (checked)" : "");

        /// <summary>The fragments whose views are on screen.</summary>
        private static IEnumerable<string> Fragments(AndroidX.Fragment.App.FragmentManager manager, HashSet<View> seen)
        {
            foreach (var fragment in manager.Fragments.Where(f => f.IsVisible && seen.Contains(f.View)))
            {
                yield return fragment.GetType().Name;
                foreach (var child in Fragments(fragment.ChildFragmentManager, seen)) yield return child;
            }
        }

        /// <summary>One line a view that a person would notice; a list's rows numbered under it.</summary>
        private static void Write(StringBuilder text, View root, string indent)
        {
            if (root == null || root.Visibility != ViewStates.Visible) return;
            var line = Describe(root);
            if (line != null) text.Append(indent).AppendLine(line);
            if (root is not ViewGroup group) return;
            if (root is RecyclerView || root is AdapterView)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var row = group.GetChildAt(i);
                    if (row.Visibility != ViewStates.Visible) continue;
                    var position = root is RecyclerView recycler ? recycler.GetChildAdapterPosition(row) : i;
                    text.Append(indent).Append("  #").Append(position).Append(' ').AppendLine(RowText(row));
                }
                return;
            }
            for (var i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (group is AndroidX.ViewPager.Widget.ViewPager pager && !pager.IsCurrentPage(child)) continue;
                Write(text, child, indent);
            }
        }

        /// <summary>A row in one line: its texts, and the ids of what can be tapped or checked in it.</summary>
        private static string RowText(View row)
        {
            var parts = new List<string>();
            foreach (var view in Descendants(row))
            {
                var text = TextOf(view);
                var id = IdName(view);
                if (view is CompoundButton check) parts.Add((check.Checked ? "[x]" : "[ ]") + (id != null ? $" [{id}]" : "") + (string.IsNullOrEmpty(text) ? "" : $" \"{text}\""));
                else if (!string.IsNullOrWhiteSpace(text)) parts.Add($"\"{text.Trim()}\"");
                else if (id != null && view != row && view.HasOnClickListeners) parts.Add($"[{id}]*");
            }
            return string.Join(" ", parts);
        }

        private static string Describe(View view)
        {
            var id = IdName(view);
            var parts = new List<string>();
            if (id != null) parts.Add($"[{id}]");
            switch (view)
            {
                case EditText field:
                    parts.Add("field \"" + field.Text + "\"" + (string.IsNullOrEmpty(field.Hint) ? "" : $" (hint \"{field.Hint}\")"));
                    break;
                case CompoundButton check:
                    parts.Add((check.Checked ? "[x]" : "[ ]") + (string.IsNullOrEmpty(check.Text) ? "" : $" \"{check.Text}\""));
                    break;
                case TextView label when !string.IsNullOrWhiteSpace(label.Text):
                    parts.Add($"\"{label.Text.Trim()}\"");
                    break;
                case AndroidX.AppCompat.Widget.Toolbar toolbar:
                    parts.Add("toolbar" + (string.IsNullOrEmpty(toolbar.Title) ? "" : $" \"{toolbar.Title}\""));
                    var items = Items(toolbar.Menu).Select(MenuItemText).ToList();
                    if (items.Count > 0) parts.Add("menu: " + string.Join(" | ", items));
                    break;
                case Google.Android.Material.Tabs.TabLayout tabs:
                    parts.Add("tabs: " + string.Join(" | ", Enumerable.Range(0, tabs.TabCount).Select(i => (tabs.SelectedTabPosition == i ? "*" : "") + tabs.GetTabAt(i).Text)));
                    break;
                case RecyclerView recycler:
                    parts.Add($"list ({recycler.GetAdapter()?.ItemCount ?? 0} rows)");
                    break;
                case AdapterView list:
                    parts.Add($"list ({list.Count} rows)");
                    break;
                default:
                    if (id == null || !view.HasOnClickListeners) return null;
                    break;
            }
            if (view.HasOnClickListeners || view is CompoundButton) parts[0] += "*";
            if (!view.Enabled) parts.Add("(disabled)");
            return string.Join(" ", parts);
        }
    }
}
