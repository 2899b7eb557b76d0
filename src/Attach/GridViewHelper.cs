/*
 * Saves and restores the column layout of a Telerik RadGridView as one JSON file per layout name.
 * Setting LayoutFileName hooks Loaded and Unloaded. On unload, each column's unique name, display
 * index and visibility is written to Settings\<name>.json under the application base directory. On
 * load, that file, if present, is read back and applied to the columns that match by unique name.
 * CanExport, CanCustom and CanSearch are attached flags that default to true and have no change
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using AlreTraUtils;
using System.IO;

namespace Attach
{
    public class GridViewHelper
    {
        public static readonly DependencyProperty CanExportProperty =
            DependencyProperty.RegisterAttached("CanExport", typeof(bool), typeof(GridViewHelper), new PropertyMetadata(true));

        public static readonly DependencyProperty CanCustomProperty =
            DependencyProperty.RegisterAttached("CanCustom", typeof(bool), typeof(GridViewHelper), new PropertyMetadata(true));

        public static readonly DependencyProperty CanSearchProperty =
            DependencyProperty.RegisterAttached("CanSearch", typeof(bool), typeof(GridViewHelper), new PropertyMetadata(true));

        public static readonly DependencyProperty LayoutFileNameProperty =
            DependencyProperty.RegisterAttached("LayoutFileName", typeof(string), typeof(GridViewHelper), new PropertyMetadata(string.Empty, onChanged));

        public static bool GetCanExport(DependencyObject target)
        {
            return (bool)target.GetValue(CanExportProperty);
        }

        public static void SetCanExport(DependencyObject target, bool value)
        {
            target.SetValue(CanExportProperty, value);
        }

        public static bool GetCanCustom(DependencyObject target)
        {
            return (bool)target.GetValue(CanCustomProperty);
        }

        public static void SetCanCustom(DependencyObject target, bool value)
        {
            target.SetValue(CanCustomProperty, value);
        }

        public static bool GetCanSearch(DependencyObject target)
        {
            return (bool)target.GetValue(CanSearchProperty);
        }

        public static void SetCanSearch(DependencyObject target, bool value)
        {
            target.SetValue(CanSearchProperty, value);
        }

        public static string GetLayoutFileName(DependencyObject target)
        {
            return (string)target.GetValue(LayoutFileNameProperty);
        }

        public static void SetLayoutFileName(DependencyObject target, string value)
        {
            target.SetValue(LayoutFileNameProperty, value);
        }

        /// <summary>
        /// Fires only when LayoutFileName changes from its empty default. Each change adds another
        /// Loaded and Unloaded pair, so a grid whose name changed twice saves and loads twice per
        /// cycle.
        /// </summary>
        static void onChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gridView = d as RadGridView;

            gridView.Loaded += gridView_Loaded;
            gridView.Unloaded += gridView_Unloaded;
        }

        private static void gridView_Unloaded(object sender, RoutedEventArgs e)
        {
            var gridView = sender as RadGridView;
            var columnSettings = new List<ColumnSetting>();
            ColumnSetting columnSetting;

            foreach (var column in gridView.Columns)
            {
                columnSetting = new ColumnSetting();
                columnSetting.UniqueName = column.UniqueName;
                columnSetting.DisplayIndex = column.DisplayIndex;
                columnSetting.IsVisible = column.IsVisible;

                columnSettings.Add(columnSetting);
            }

            // The name is read at unload time, so the file follows the current LayoutFileName. For
            // example, the name "Orders" gives <base>Settings\Orders.json.
            saveSettings(getPath(GetLayoutFileName(gridView)), columnSettings);
        }

        private static void gridView_Loaded(object sender, RoutedEventArgs e)
        {
            var gridView = sender as RadGridView;
            var path = getPath(GetLayoutFileName(gridView));
            var columnSettings = loadSettings(path);

            GridViewColumn column;

            foreach (var columnSetting in columnSettings)
            {
                // Saved entries whose column lookup gives null are skipped. Columns not named in
                // the file keep their current layout.
                column = gridView.Columns[columnSetting.UniqueName];

                if(column != null)
                {
                    // A null field in the saved entry leaves that property as it is.
                    column.DisplayIndex = columnSetting.DisplayIndex ?? column.DisplayIndex;
                    column.IsVisible= columnSetting.IsVisible ?? column.IsVisible;
                }
            }
        }

        /// <summary>
        /// The path is joined by plain concatenation, so it relies on BaseDirectory ending in a
        /// separator. An empty name yields "Settings\.json".
        /// </summary>
        private static string getPath(string layoutTag)
        {
            return AppDomain.CurrentDomain.BaseDirectory + "Settings\\" + layoutTag + ".json";
        }

        private static void saveSettings(string path, IEnumerable<ColumnSetting> columnSettings)
        {
            var directory = Path.GetDirectoryName(path);

            // The Settings folder is created on the first save, so WriteAllText has a directory to
            // write into.
            if(!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var settingString = JsonHelper.Serialize(columnSettings);

            File.WriteAllText(path, settingString);
        }

        private static IEnumerable<ColumnSetting> loadSettings(string path)
        {
            // With no saved file yet, the empty set makes the load change nothing.
            if(!File.Exists(path))
            {
                return new ColumnSetting[] { };
            }

            var settingString = File.ReadAllText(path);
            return JsonHelper.Deserialize<ColumnSetting[]>(settingString);
        }
    }

    /// <summary>
    /// One saved column. The nullable fields let an entry without a value restore nothing for that
    /// property.
    /// </summary>
    public class ColumnSetting
    {
        public string UniqueName { get; set; }
        public int? DisplayIndex { get; set; }
        public bool? IsVisible { get; set; }
    }
}
