// Stand-in for the maker's AlreTraUI library (not to be had): a dock window in plain WPF. The
// screens are the TelerikDockScreen exports whose [DockScreen] Contract is this manager's; each is
// shown as a TabItem (Header = DisplayName) in the TabControl of its DockSide, found in the view by
// name: Region_Document (the centre), Region_Left, Region_Right, Region_Top, Region_Bottom.
// Save/Restore write and read which screens are open:
//   <Layout><Screen Name="SCREEN_MAP" Open="true" Selected="true"/>...</Layout>
// (in tab order, region by region; Selected marks the front screen of its region).
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;
using AlreTraCommon;
using Caliburn.Micro;

namespace AlreTraUI
{
    public interface IDockScreenManager
    {
        /// <summary>Takes the regions of the dock view (see DockScreenManager).</summary>
        void Initialize(object view);

        IEnumerable<TelerikDockScreen> Screens { get; }

        /// <summary>The screen of that Name; null when none has it.</summary>
        TelerikDockScreen this[string name] { get; }

        void Save(string path);

        void Restore(string path);
    }

    public class DockScreenManager : Screen, IDockScreenManager, IDockHost
    {
        private const string RegionPrefix = "Region_";

        private readonly string _contract;
        private readonly Dictionary<DockSide, TabControl> _regions = new Dictionary<DockSide, TabControl>();
        private readonly Dictionary<TelerikDockScreen, DockSide> _sides = new Dictionary<TelerikDockScreen, DockSide>();
        private readonly Dictionary<TelerikDockScreen, TabItem> _tabs = new Dictionary<TelerikDockScreen, TabItem>();
        private List<TelerikDockScreen> _screens;

        public DockScreenManager(string contract)
        {
            _contract = contract;
            ScreenExports = new Lazy<TelerikDockScreen, IDockScreenMetaData>[0];
        }

        /// <summary>Every exported dock screen; those of this manager's contract are used.</summary>
        [ImportMany]
        public IEnumerable<Lazy<TelerikDockScreen, IDockScreenMetaData>> ScreenExports { get; set; }

        public IEnumerable<TelerikDockScreen> Screens
        {
            get { return screens().ToArray(); }
        }

        public TelerikDockScreen this[string name]
        {
            get { return screens().FirstOrDefault(s => s.Name == name); }
        }

        public void Initialize(object view)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }
            _regions.Clear();
            foreach (DockSide side in Enum.GetValues(typeof(DockSide)))
            {
                var region = element.FindName(RegionPrefix + side) as TabControl;
                if (region != null)
                {
                    _regions[side] = region;
                }
            }
            foreach (var region in _regions.Values)
            {
                updateVisibility(region);
            }
        }

        /// <summary>Writes the layout; nothing when the view never gave regions (nothing was shown).</summary>
        public void Save(string path)
        {
            if (_regions.Count == 0)
            {
                return;
            }
            var layout = new XElement("Layout");
            var listed = new HashSet<TelerikDockScreen>();
            foreach (DockSide side in Enum.GetValues(typeof(DockSide)))
            {
                TabControl region;
                if (!_regions.TryGetValue(side, out region))
                {
                    continue;
                }
                foreach (var tab in region.Items.OfType<TabItem>())
                {
                    var screen = _tabs.FirstOrDefault(p => p.Value == tab).Key;
                    if (screen == null || !listed.Add(screen))
                    {
                        continue;
                    }
                    layout.Add(new XElement("Screen",
                        new XAttribute("Name", screen.Name),
                        new XAttribute("Open", true),
                        new XAttribute("Selected", region.SelectedItem == tab)));
                }
            }
            foreach (var screen in screens().Where(s => !listed.Contains(s)))
            {
                layout.Add(new XElement("Screen", new XAttribute("Name", screen.Name), new XAttribute("Open", false)));
            }
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            new XDocument(layout).Save(path);
        }

        /// <summary>
        /// Opens the screens the layout lists as open, in its order, closes those it lists as
        /// closed, and brings its Selected ones to the front; screens it does not list stay as
        /// they are. Afterwards Screens lists the Selected ones last, so showing every screen in
        /// that order keeps them in front.
        /// </summary>
        public void Restore(string path)
        {
            List<Tuple<TelerikDockScreen, bool, bool>> entries;
            try
            {
                entries = XDocument.Load(path).Root.Elements("Screen")
                    .Select(e => Tuple.Create(this[(string)e.Attribute("Name")], readBool(e, "Open"), readBool(e, "Selected")))
                    .Where(t => t.Item1 != null)
                    .ToList();
            }
            catch (Exception ex)
            {
                Logger.Error("读取布局文件失败(" + path + "): " + ex.Message);
                return;
            }
            foreach (var entry in entries)
            {
                Close(entry.Item1);
            }
            foreach (var entry in entries.Where(e => e.Item2))
            {
                Open(entry.Item1, true);
            }
            var selected = entries.Where(e => e.Item2 && e.Item3).Select(e => e.Item1).ToList();
            foreach (var screen in selected)
            {
                Show(screen);
            }
            var list = screens();
            var reordered = list.Where(s => !selected.Contains(s)).Concat(selected).ToList();
            list.Clear();
            list.AddRange(reordered);
        }

        void IDockHost.Open(TelerikDockScreen screen, bool background)
        {
            Open(screen, background);
        }

        void IDockHost.Show(TelerikDockScreen screen)
        {
            Show(screen);
        }

        void IDockHost.Close(TelerikDockScreen screen)
        {
            Close(screen);
        }

        private void Open(TelerikDockScreen screen, bool background)
        {
            var region = regionOf(screen);
            if (region == null)
            {
                return;
            }
            var tab = tabOf(screen);
            if (!region.Items.Contains(tab))
            {
                region.Items.Add(tab);
                updateVisibility(region);
            }
            if (!background || region.SelectedItem == null)
            {
                region.SelectedItem = tab;
            }
        }

        private void Show(TelerikDockScreen screen)
        {
            TabItem tab;
            var region = regionOf(screen);
            if (region != null && _tabs.TryGetValue(screen, out tab) && region.Items.Contains(tab))
            {
                region.SelectedItem = tab;
            }
        }

        private void Close(TelerikDockScreen screen)
        {
            TabItem tab;
            if (!_tabs.TryGetValue(screen, out tab))
            {
                return;
            }
            var owner = LogicalTreeHelper.GetParent(tab) as TabControl;
            if (owner != null)
            {
                owner.Items.Remove(tab);
                updateVisibility(owner);
            }
        }

        private List<TelerikDockScreen> screens()
        {
            if (_screens == null)
            {
                _screens = new List<TelerikDockScreen>();
                foreach (var export in ScreenExports.Where(e => e.Metadata.Contract == _contract))
                {
                    var screen = export.Value;
                    if (_sides.ContainsKey(screen))
                    {
                        continue;
                    }
                    _sides[screen] = export.Metadata.Side;
                    screen.Host = this;
                    _screens.Add(screen);
                }
            }
            return _screens;
        }

        /// <summary>The region of the screen's side; the centre, or any region, when it has none.</summary>
        private TabControl regionOf(TelerikDockScreen screen)
        {
            DockSide side;
            _sides.TryGetValue(screen, out side);
            TabControl region;
            if (_regions.TryGetValue(side, out region) || _regions.TryGetValue(DockSide.Document, out region))
            {
                return region;
            }
            return _regions.Values.FirstOrDefault();
        }

        /// <summary>The screen's tab, made with its view on first use and kept while it is closed.</summary>
        private TabItem tabOf(TelerikDockScreen screen)
        {
            TabItem tab;
            if (_tabs.TryGetValue(screen, out tab))
            {
                return tab;
            }
            var view = ViewLocator.LocateForModel(screen);
            ViewModelBinder.Bind(screen, view);
            var element = view as FrameworkElement;
            if (element != null && element.DataContext != screen)
            {
                element.DataContext = screen;
            }
            tab = new TabItem { Header = header(screen), Content = view };
            _tabs[screen] = tab;
            return tab;
        }

        /// <summary>The screen's DisplayName, and a close button while CanUserClose.</summary>
        private static object header(TelerikDockScreen screen)
        {
            var title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding("DisplayName") { Source = screen });
            var close = new Button
            {
                Content = "×",
                Margin = new Thickness(6, 0, 0, 0),
                Padding = new Thickness(3, 0, 3, 0),
                BorderThickness = new Thickness(0),
                Background = System.Windows.Media.Brushes.Transparent,
                ToolTip = "关闭",
                Focusable = false
            };
            close.SetBinding(UIElement.VisibilityProperty, new Binding("CanUserClose") { Source = screen, Converter = new BooleanToVisibilityConverter() });
            close.Click += (s, e) => screen.Close();
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(title);
            panel.Children.Add(close);
            return panel;
        }

        private static void updateVisibility(TabControl region)
        {
            region.Visibility = region.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private static bool readBool(XElement element, string name)
        {
            var attribute = element.Attribute(name);
            return attribute != null && XmlConvert.ToBoolean(attribute.Value.Trim().ToLowerInvariant());
        }
    }
}
