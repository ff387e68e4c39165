// Stand-in for the phone's screen and finger: shows the current page as numbered text lines and runs typed commands.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class TextHost
    {
        #region Fields

        private readonly TextReader _input;
        private readonly bool _echo;
        private readonly ConcurrentQueue<TaskCompletionSource<string>> _asks = new ConcurrentQueue<TaskCompletionSource<string>>();
        private readonly ConditionalWeakTable<Cell, object> _appeared = new ConditionalWeakTable<Cell, object>();
        private readonly List<Target> _targets = new List<Target>();
        private readonly StringBuilder _text = new StringBuilder();
        private bool _skipLabels;

        private class Target
        {
            public object Element;
            public List<object> Items = new List<object>();
        }

        #endregion

        public TextHost(TextReader input = null, bool echo = false)
        {
            _input = input;
            _echo = echo;
        }

        #region Console loop

        /// <summary>Prints the page, then runs one command per input line until quit or end of input.</summary>
        public void Run()
        {
            HostPlatform.Print = Console.WriteLine;
            HostPlatform.Ask = text =>
            {
                var ask = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                _asks.Enqueue(ask);
                return ask.Task;
            };
            WaitAndShow();
            string line;
            while ((line = ReadLine()) != null && line != "quit")
            {
                if (line.Length == 0)
                    continue;
                try
                {
                    var error = HostPlatform.InvokeOnUi(() => Execute(line));
                    if (error != null)
                    {
                        Console.WriteLine("? " + error);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    HostPlatform.Report(e);
                }
                WaitAndShow();
            }
        }

        private string ReadLine()
        {
            var line = _input.ReadLine()?.Trim();
            if (line != null && _echo)
                Console.WriteLine("> " + line);
            return line;
        }

        // Idle = UI queue empty, no loading shown and the page text unchanged for a second (15 s at most).
        private void WaitAndShow()
        {
            var total = System.Diagnostics.Stopwatch.StartNew();
            var stable = System.Diagnostics.Stopwatch.StartNew();
            string last = null;
            while (stable.ElapsedMilliseconds < 1000 && total.ElapsedMilliseconds < 15000)
            {
                while (_asks.TryDequeue(out var ask))
                {
                    ask.SetResult(ReadLine());
                    stable.Restart();
                }
                if (!HostPlatform.IsIdle)
                    stable.Restart();
                var text = HostPlatform.InvokeOnUi(Render);
                if (text != last)
                    stable.Restart();
                last = text;
                Thread.Sleep(50);
            }
            Console.Write(last);
        }

        #endregion

        #region Rendering

        /// <summary>The page on screen: top popup, else top modal, else MainPage (side menu when shown).</summary>
        public static Page CurrentPage()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return popups[popups.Count - 1];
            var root = HostPlatform.RootPage();
            while (root != null)
            {
                var next = root is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail) : (root as IPageContainer<Page>)?.CurrentPage;
                if (next == null)
                    return root;
                root = next;
            }
            return null;
        }

        private static FlyoutPage SideMenuPage()
        {
            for (var page = HostPlatform.RootPage(); page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                if (page is FlyoutPage flyout)
                    return flyout;
            return null;
        }

        /// <summary>Renders the current page (call on the UI loop); element numbers refer to the last render.</summary>
        public string Render()
        {
            _targets.Clear();
            _text.Clear();
            var page = CurrentPage();
            if (page == null)
                return "== (no page)\n";
            var titleView = NavigationPage.GetTitleView(page);
            var title = string.IsNullOrEmpty(page.Title) && titleView != null ? Texts(titleView) : page.Title;
            _text.Append("== ").Append(page.GetType().Name).Append(": ").Append(title).Append('\n');
            for (Element e = page; e != null; e = e.Parent)
                foreach (var item in (e as Page)?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>())
                    Add(item, "Toolbar: " + (string.IsNullOrEmpty(item.Text) ? Image(item.IconImageSource) : item.Text) + (item.IsEnabled ? "" : " (disabled)"));
            if (titleView != null)
            {
                _skipLabels = string.IsNullOrEmpty(page.Title);
                Walk(titleView);
                _skipLabels = false;
            }
            Walk(page);
            return _text.ToString();
        }

        /// <summary>
        /// Every element that is visible in the IsVisible sense is listed wherever it sits, so
        /// content a ScrollView would show only after scrolling on a device appears here at once.
        /// </summary>
        private void Walk(Element e)
        {
            if (e is VisualElement visual && !visual.IsVisible || e is Label && _skipLabels)
                return;
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            var suffix = (e is VisualElement v && !v.IsEnabled ? " (disabled)" : "") + (tap != null ? " (tap)" : "");
            if (e is ListView list)
                WalkList(list, suffix);
            else if (e is ItemsView items)
                WalkItems(items, suffix);
            else if ((Describe(e) ?? (tap != null ? e.GetType().Name + ": " + Texts(e) : null)) is string text)
            {
                var target = Add(e, text + suffix);
                foreach (var item in (e as Picker)?.Items ?? new List<string>())
                    AddItem(target, item, OneLine(item));
            }
            else
                foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                    Walk(child);
        }

        private static string Describe(Element e) => e switch
        {
            Label label => "Label: " + LabelText(label),
            Button button => "Button: " + (string.IsNullOrEmpty(button.Text) ? Image(button.ImageSource) : button.Text),
            ImageButton button => "Button: " + Image(button.Source),
            InputView input => (e is Editor ? "Editor" : e is SearchBar ? "SearchBar" : "Entry") + Titled(input.Placeholder) + input.Text,
            Picker picker => "Picker" + Titled(picker.Title) + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : ""),
            DatePicker date => "DatePicker: " + date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
            TimePicker time => "TimePicker: " + time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture),
            Switch toggle => "Switch: " + OnOff(toggle.IsToggled),
            CheckBox check => "CheckBox: " + OnOff(check.IsChecked),
            Slider slider => "Slider: " + slider.Value.ToString(CultureInfo.InvariantCulture),
            _ => null
        };

        private static string Titled(string title) => (string.IsNullOrEmpty(title) ? "" : " " + title) + ": ";

        private static string OnOff(bool on) => on ? "on" : "off";

        private void WalkList(ListView list, string suffix)
        {
            var controller = (IListViewController)list;
            if (controller.HeaderElement != null)
                Walk(controller.HeaderElement);
            var cells = new List<(Cell cell, int group, int index)>();
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    for (int i = 0; i < group.Count; i++)
                        cells.Add((group[i], g, i));
                }
            }
            else
            {
                for (int i = 0; i < templated.Count; i++)
                    cells.Add((templated[i], -1, i));
            }
            var target = Add(list, $"List: {cells.Count} items{suffix}");
            foreach (var entry in cells)
            {
                // Every listed row is on screen: it appears once (the app's paging listens to this).
                if (!_appeared.TryGetValue(entry.cell, out _))
                {
                    _appeared.Add(entry.cell, null);
                    controller.SendCellAppearing(entry.cell);
                }
                AddItem(target, entry, CellText(entry.cell));
            }
            if (controller.FooterElement != null)
                Walk(controller.FooterElement);
        }

        private void WalkItems(ItemsView view, string suffix)
        {
            var items = new List<object>();
            foreach (var item in view.ItemsSource ?? new object[0])
            {
                if (view is GroupableItemsView groupable && groupable.IsGrouped && item is IEnumerable group)
                    items.AddRange(group.Cast<object>());
                else
                    items.Add(item);
            }
            var target = Add(view, $"List: {items.Count} items{suffix}");
            foreach (var item in items)
            {
                // Every item gets fresh template content at each render, with no recycling, and
                // its parent is set by hand. On a device the renderer creates and recycles these
                // views only for the items in view.
                if (view.ItemTemplate?.SelectDataTemplate(item, view).CreateContent() is View content)
                {
                    content.BindingContext = item;
                    content.Parent = view;
                    AddItem(target, item, Texts(content));
                }
                else
                    AddItem(target, item, OneLine(item?.ToString()));
            }
        }

        private Target Add(object element, string text)
        {
            var target = new Target { Element = element };
            _targets.Add(target);
            _text.Append('[').Append(_targets.Count).Append("] ").Append(OneLine(text)).Append('\n');
            return target;
        }

        private void AddItem(Target target, object item, string text)
        {
            target.Items.Add(item);
            _text.Append("    ").Append(_targets.Count).Append('.').Append(target.Items.Count).Append(' ').Append(text).Append('\n');
        }

        private static string OneLine(string text) => (text ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');

        private static string LabelText(Label label) => OneLine(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);

        private static string Image(ImageSource source) => source is FileImageSource file ? $"(image {file.File})" : source != null ? "(image)" : "";

        private static string CellText(Cell cell)
        {
            switch (cell)
            {
                case ViewCell view: return Texts(view.View);
                case TextCell text: return OneLine(string.Join(" | ", new[] { text.Text, text.Detail }.Where(s => !string.IsNullOrEmpty(s))));
                case SwitchCell toggle: return OneLine(toggle.Text) + " | " + OnOff(toggle.On);
                case EntryCell entry: return OneLine(entry.Label + ": " + entry.Text);
                default: return "";
            }
        }

        // The texts a templated item or tappable element shows: its visible labels (and switch states), else its image.
        private static string Texts(Element element)
        {
            var texts = new List<string>();
            var images = new List<string>();
            Collect(element, texts, images);
            return string.Join(" | ", texts.Count > 0 ? texts : images);
        }

        private static void Collect(Element e, List<string> texts, List<string> images)
        {
            if (e == null || e is VisualElement visual && !visual.IsVisible)
                return;
            if (e is Label label && LabelText(label).Length > 0)
                texts.Add(LabelText(label));
            else if (e is Switch toggle)
                texts.Add(OnOff(toggle.IsToggled));
            else if (e is CheckBox check)
                texts.Add(OnOff(check.IsChecked));
            else if (e is Image image && image.Source != null)
                images.Add(Image(image.Source));
            foreach (var child in ((IElementController)e).LogicalChildren)
                Collect(child, texts, images);
        }

        #endregion

        #region Commands

        /// <summary>Runs one command on the last render (call on the UI loop); returns null or why it could not.</summary>
        public string Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            var command = words.Length > 0 ? words[0] : "";
            if (command is "show" or "back" or "menu")
                return command == "back" ? Back() : command == "menu" ? Menu() : null;
            if (!(command is "tap" or "type" or "pick" or "date" or "time" or "toggle" or "scroll"))
                return "unknown command " + command;
            if (words.Length < 2)
                return command + " needs an element number";
            var number = words[1].Split('.');
            if (!int.TryParse(number[0], out var n) || n < 1 || n > _targets.Count || number.Length > 2)
                return "no element " + words[1];
            var target = _targets[n - 1];
            var argument = words.Length > 2 ? words[2].Trim() : "";
            var sub = 0;
            if (number.Length == 2 && !int.TryParse(number[1], out sub) || command == "pick" && !int.TryParse(argument, out sub))
                return "no item " + words[1] + (command == "pick" ? "." + argument : "");
            var item = sub > 0 && sub <= target.Items.Count ? target.Items[sub - 1] : null;
            if ((sub != 0 || number.Length == 2 || command == "pick") && item == null)
                return $"no item {n}.{sub}";
            if (item == null && (target.Element is VisualElement { IsEnabled: false } || target.Element is ToolbarItem { IsEnabled: false }))
                return $"[{n}] is disabled";
            // Each action sets a property or sends one event directly, with no native control in
            // between: type assigns the whole text at once, so TextChanged fires once and
            // Completed never, unlike typing on a device. A tap fires the first
            // TapGestureRecognizer whatever its NumberOfTapsRequired. Picking an item, a date or a
            // time skips the native dialog.
            Action action = (command, target.Element, item) switch
            {
                ("tap", ToolbarItem toolbarItem, null) => ((IMenuItemController)toolbarItem).Activate,
                ("tap", IButtonController button, null) => button.SendClicked,
                ("tap" or "toggle", Switch toggle, null) => () => toggle.IsToggled = !toggle.IsToggled,
                ("tap" or "toggle", CheckBox check, null) => () => check.IsChecked = !check.IsChecked,
                ("type", InputView input, null) when !input.IsReadOnly => () => input.Text = argument,
                ("type", Slider slider, null) when double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                    => () => slider.Value = value,
                // Scrolling a list to its end: its last row appears again.
                ("scroll", ListView list, null) when target.Items.LastOrDefault() is (Cell cell, int _, int _)
                    => () => ((IListViewController)list).SendCellAppearing(cell),
                ("date", DatePicker date, null) when DateTime.TryParseExact(argument, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                    => () => date.Date = day,
                ("time", TimePicker time, null) when TimeSpan.TryParseExact(argument, @"h\:mm", CultureInfo.InvariantCulture, out var clock) && clock.TotalHours < 24
                    => () => time.Time = clock,
                ("tap", View view, null) when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap
                    => () => tap.SendTapped(view),
                ("tap" or "pick", Picker picker, string _) => () => picker.SelectedIndex = sub - 1,
                ("tap", ListView list, (Cell cell, int group, int row)) => () =>
                {
                    if (group < 0)
                        list.NotifyRowTapped(row, cell);
                    else
                        list.NotifyRowTapped(group, row, cell);
                },
                ("toggle", ListView _, (ViewCell cell, int _, int _)) when FindSwitch(cell.View) is Switch toggle => () => toggle.IsToggled = !toggle.IsToggled,
                ("tap", CarouselView carousel, _) => () => carousel.CurrentItem = item,
                ("tap", SelectableItemsView selectable, _) => () => selectable.SelectedItem = item,
                _ => null
            };
            if (action == null)
                return $"cannot {command} {words[1]} {argument}".TrimEnd();
            action();
            return null;
        }

        private static Switch FindSwitch(Element e)
        {
            if (e == null || e is Switch)
                return e as Switch;
            return ((IElementController)e).LogicalChildren.Select(FindSwitch).FirstOrDefault(s => s != null);
        }

        private string Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                PopupNavigation.Instance.PopAsync();
                return null;
            }
            var root = HostPlatform.RootPage();
            if (root == null)
                return "no page";
            if (root != Application.Current.MainPage)
            {
                root.SendBackButtonPressed();
                return null;
            }
            var sideMenu = SideMenuPage();
            if (sideMenu != null && sideMenu.IsPresented)
            {
                sideMenu.IsPresented = false;
                return null;
            }
            return root.SendBackButtonPressed() ? null : "nothing to go back to";
        }

        private string Menu()
        {
            var sideMenu = SideMenuPage();
            if (sideMenu == null)
                return "no side menu";
            sideMenu.IsPresented = !sideMenu.IsPresented;
            return null;
        }

        #endregion
    }
}
