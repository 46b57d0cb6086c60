// Stand-in for the phone's screen and OS under Xamarin.Forms: what the renderers do. It shows the
// current page as text, shows alerts, prompts and action sheets, sends pages their Appearing and
// Disappearing, and carries out the user's commands (tap, type, pick, answer, back, devices).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    static class Screen
    {
        static readonly object Subscriber = new object();
        static readonly List<object> Dialogs = new List<object>(); // open alerts, prompts, action sheets; last on top
        static List<Page> _shown = new List<Page>();

        public static void Subscribe()
        {
            // Alerts, prompts and action sheets only join the Dialogs list here, to be printed by
            // Render and settled by Answer or Back; on Android the renderers show native dialogs
            // instead.
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, "Xamarin.SendAlert", (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, "Xamarin.SendPrompt", (p, a) => Dialogs.Add(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, "Xamarin.ShowActionSheet", (p, a) => Dialogs.Add(a));
        }

        static Page Main => Application.Current?.MainPage;
        static IReadOnlyList<Page> Modals => Main?.Navigation.ModalStack ?? new Page[0];

        static IEnumerable<Page> Chain(Page p)
        {
            for (; p != null; p = (p as IPageContainer<Page>)?.CurrentPage is Page c && c != p ? c : null)
                yield return p;
        }

        // The current page: the top modal page, else the top of MainPage's navigation.
        static Page Top => Chain(Modals.LastOrDefault() ?? Main).LastOrDefault();

        // Called whenever the main loop runs dry: the pages that are on screen are platform-enabled
        // and get Appearing; those that left get Disappearing. A popup leaves the page below shown.
        public static void Sync()
        {
            var want = new List<Page>();
            if (Main != null)
            {
                want.AddRange(Chain(Modals.LastOrDefault(m => !(m is PopupPage)) ?? Main));
                want.AddRange(Modals.OfType<PopupPage>());
                foreach (var p in want.Concat(Main.Navigation.NavigationStack)) p.IsPlatformEnabled = true;
            }
            var gone = _shown.Except(want).Reverse().ToList();
            var come = want.Except(_shown).ToList();
            _shown = want;
            foreach (var p in gone) Safe(p.SendDisappearing);
            foreach (var p in come) Safe(p.SendAppearing);
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Console.Error.WriteLine(e); }
        }

        public static string Render()
        {
            Sync();
            var top = Top;
            var text = new StringBuilder($"== {top?.GetType().Name ?? "(no page)"} ==\n");
            if (top != null)
                foreach (var item in new Snapshot(top).Items) text.Append(item.Line).Append('\n');
            foreach (var d in Dialogs)
            {
                switch (d)
                {
                    case AlertArguments a: text.Append($"alert: {a.Title} / {a.Message}{Buttons(a.Accept, a.Cancel)}\n"); break;
                    case PromptArguments p: text.Append($"prompt: {p.Title} / {p.Message}{Buttons(p.Accept, p.Cancel)}\n"); break;
                    case ActionSheetArguments s: text.Append($"sheet: {s.Title}{Buttons(s.Buttons.Append(s.Destruction).Append(s.Cancel).ToArray())}\n"); break;
                }
            }
            return text.ToString();
        }

        static string Buttons(params string[] names) => string.Concat(names.Where(n => n != null).Select(n => $" [{n}]"));

        // One command line (all but wait and quit), run on the main loop.
        public static void Do(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            var args = arg.Split(new[] { ' ' }, 2);
            var rest = args.Length > 1 ? args[1] : "";
            if (Dialogs.Count > 0 && (parts[0] == "type" || parts[0] == "tap" || parts[0] == "pick"))
            {
                Console.Error.WriteLine("a dialog is open: answer it (or back)");
                return;
            }
            switch (parts[0])
            {
                case "show": break;
                case "type": Find(args[0], e => e is InputView || e is DatePicker || e is TimePicker)?.Type(rest); break;
                case "tap": Find(arg, null)?.Tap(); break;
                case "pick":
                    if (Find(args[0], e => e is Picker)?.Element is Picker picker)
                    {
                        if (picker.IsEnabled && int.TryParse(rest.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var k)
                            && k >= 0 && k < picker.Items.Count) picker.SelectedIndex = k;
                        else Console.Error.WriteLine($"pick: {args[0]} has no item {rest}");
                    }
                    break;
                case "answer": Answer(arg); break;
                case "back": Back(); break;
                case "scan": Honeywell.AIDC.CrossPlatform.BarcodeReader.PullTrigger(arg); break;
                case "camera":
                    if (!ZXing.Mobile.MobileBarcodeScanner.Show(arg)) Console.Error.WriteLine("camera: no scanner is open");
                    break;
                case "network" when arg == "on" || arg == "off": Xamarin.Essentials.Connectivity.SetNetworkOn(arg == "on"); break;
                default: Console.Error.WriteLine($"unknown command: {line}"); break;
            }
        }

        static Item Find(string name, Func<Element, bool> kind)
        {
            var top = Top;
            var item = top == null ? null : new Snapshot(top).Items.FirstOrDefault(i => i.Names.Contains(name)
                && (kind == null ? i.Tap != null : kind(i.Element)));
            if (item == null) Console.Error.WriteLine($"no {name} on the screen");
            return item;
        }

        static void Answer(string text)
        {
            var d = Dialogs.LastOrDefault();
            switch (d)
            {
                case AlertArguments a when text == a.Accept || text == a.Cancel: a.SetResult(text == a.Accept); break;
                case PromptArguments p: p.SetResult(text == p.Cancel ? null : text); break;
                case ActionSheetArguments s when s.Buttons.Append(s.Destruction).Append(s.Cancel).Contains(text): s.SetResult(text); break;
                default: Console.Error.WriteLine($"no dialog with {text}"); return;
            }
            Dialogs.Remove(d);
        }

        // The back button: closes an open dialog, else pops the top modal page, else asks the
        // current page and pops the navigation stack if the page did not handle it.
        static void Back()
        {
            var d = Dialogs.LastOrDefault();
            if (d != null)
            {
                Dialogs.Remove(d);
                (d as AlertArguments)?.SetResult(false);
                (d as PromptArguments)?.SetResult(null);
                (d as ActionSheetArguments)?.SetResult((d as ActionSheetArguments).Cancel);
            }
            else if (Modals.LastOrDefault() is Page modal)
            {
                if (modal is PopupPage) _ = PopupNavigation.Instance.PopAsync();
                else _ = Main.Navigation.PopModalAsync();
            }
            else if (Top is Page page && !page.SendBackButtonPressed())
            {
                // On Android an unhandled back press on the root page finishes the activity; here
                // the app stays open and only a message is printed.
                if (page.Navigation.NavigationStack.Count > 1) _ = page.Navigation.PopAsync();
                else Console.Error.WriteLine("back: the app would close");
            }
        }
    }

    // One line of the text screen, and what the user can do with it.
    sealed class Item
    {
        public Element Element;
        public string Line;
        public string[] Names;
        public Action Tap;
        public Action<string> Type;
    }

    // The visible elements of a page in page order, templated content included, each named by
    // x:Name, text or image file, else Type#n.
    sealed class Snapshot
    {
        public readonly List<Item> Items = new List<Item>();
        readonly HashSet<string> _used = new HashSet<string>();
        readonly Dictionary<string, int> _counts = new Dictionary<string, int>();

        public Snapshot(Page page) => Visit(page);

        string Name(Element e, params string[] choices)
        {
            foreach (var c in choices)
                if (!string.IsNullOrEmpty(c) && _used.Add(c)) return c;
            var type = e.GetType().Name;
            _counts.TryGetValue(type, out var n);
            _counts[type] = ++n;
            _used.Add(type + "#" + n);
            return type + "#" + n;
        }

        static string File(ImageSource source) => (source as FileImageSource)?.File;
        static string Off(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

        void Add(Element e, string line, Action tap, params string[] names) =>
            Items.Add(new Item { Element = e, Line = line, Tap = tap, Names = names.Where(n => n != null).ToArray() });

        void Visit(Element e)
        {
            if (e is VisualElement ve && !ve.IsVisible) return;
            var taps = (e as Xamarin.Forms.View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            // A tap command fires every TapGestureRecognizer of the view, whatever its
            // NumberOfTapsRequired, where the platform fires only those whose tap count matches
            // the taps made.
            Action tapped = taps?.Count > 0 ? () => taps.ForEach(t => t.SendTapped((Xamarin.Forms.View)e)) : (Action)null;
            var mark = tapped != null ? " (tap)" : "";
            string n;
            switch (e)
            {
                case Label l:
                    var text = l.FormattedText?.ToString() ?? l.Text;
                    if (!string.IsNullOrEmpty(text)) Add(l, text + mark, tapped, text, l.StyleId);
                    break;
                case Button b:
                    n = Name(b, b.Text, b.StyleId);
                    Add(b, $"button: {n}{Off(b)}", ((IButtonController)b).SendClicked, n, b.StyleId);
                    break;
                case ImageButton ib:
                    n = Name(ib, ib.StyleId, File(ib.Source));
                    Add(ib, $"button: {n}{Off(ib)}", ((IButtonController)ib).SendClicked, n, ib.StyleId);
                    break;
                case Image i:
                    n = Name(i, i.StyleId, File(i.Source));
                    Add(i, $"image {n}{(n == i.StyleId && File(i.Source) != null ? ": " + File(i.Source) : "")}{mark}", tapped, n, i.StyleId, File(i.Source));
                    break;
                case InputView input:
                    n = Name(input, input.StyleId);
                    Items.Add(new Item { Element = e, Line = $"entry {n}: \"{input.Text}\"{Off(input)}", Names = new[] { n }, Type = t => { if (input.IsEnabled && !input.IsReadOnly) input.Text = t; else Console.Error.WriteLine($"{n} is read-only"); } });
                    break;
                case Picker p:
                    n = Name(p, p.StyleId);
                    var items = p.Items.Select((s, k) => k == p.SelectedIndex ? $"[{s}]" : s);
                    Add(p, $"picker {n} \"{p.Title}\": {string.Join(" | ", items)}{Off(p)}", null, n);
                    break;
                case DatePicker dp:
                    n = Name(dp, dp.StyleId);
                    // A typed date goes through DateTime.Parse with the current culture and throws
                    // on text it cannot read, where the platform's date dialog can only return a
                    // valid date. The TimePicker below does the same with TimeSpan.Parse.
                    Items.Add(new Item { Element = e, Line = $"date {n}: {dp.Date.ToString(dp.Format)}{Off(dp)}", Names = new[] { n }, Type = t => dp.Date = DateTime.Parse(t) });
                    break;
                case TimePicker tp:
                    n = Name(tp, tp.StyleId);
                    Items.Add(new Item { Element = e, Line = $"time {n}: {DateTime.Today.Add(tp.Time).ToString(tp.Format)}{Off(tp)}", Names = new[] { n }, Type = t => tp.Time = TimeSpan.Parse(t) });
                    break;
                case CheckBox c:
                    n = Name(c, c.StyleId);
                    Add(c, $"checkbox {n}: [{(c.IsChecked ? "x" : " ")}]{Off(c)}", () => { if (c.IsEnabled) c.IsChecked = !c.IsChecked; }, n);
                    break;
                case Switch s:
                    n = Name(s, s.StyleId);
                    Add(s, $"switch {n}: {(s.IsToggled ? "on" : "off")}{Off(s)}", () => { if (s.IsEnabled) s.IsToggled = !s.IsToggled; }, n);
                    break;
                case ListView list:
                    n = Name(list, list.StyleId);
                    var rows = list.TemplatedItems;
                    if (rows.Count == 0) Add(list, $"list {n}: (no rows)", null, n);
                    for (var k = 0; k < rows.Count; k++)
                    {
                        var index = k;
                        var cell = rows[k];
                        Add(cell, $"row {n}#{k}: {string.Join(" | ", Texts(cell))}", () => ((IListViewController)list).NotifyRowTapped(index, cell), $"{n}#{k}");
                    }
                    return;
                default:
                    if (tapped != null && !(e is Page))
                    {
                        n = Name(e, e.StyleId);
                        Add(e, $"view {n}{mark}", tapped, n);
                    }
                    break;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                Visit(child);
        }

        // The texts shown by a ListView row.
        static IEnumerable<string> Texts(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            var own = e is TextCell tc ? new[] { tc.Text, tc.Detail }
                : e is Label l ? new[] { l.FormattedText?.ToString() ?? l.Text }
                : e is Button b ? new[] { b.Text }
                : e is InputView i ? new[] { i.Text } : new string[0];
            foreach (var s in own.Where(s => !string.IsNullOrEmpty(s))) yield return s;
            var children = e is ViewCell vc ? new Element[] { vc.View } : ((IElementController)e).LogicalChildren.ToArray();
            foreach (var c in children.Where(c => c != null))
                foreach (var s in Texts(c)) yield return s;
        }
    }
}
