/*
 * Exports the data shown in a Telerik grid to an .xlsx file the user picks, reporting status as
 * text on the enclosing GridViewMasked. The click handler reads the grid on the UI thread into an
 * ExportMetaData string table: either the exportable columns of every item or, when grouped, the
 * distinct values of the first grouped column. It then hands the table to a pool thread that
 * builds and saves the workbook. Status strings go out through showMessage, which publishes them
 * on the Caliburn event aggregator, and come back in through Handle, which writes them to the
 * GridViewMasked found at the last export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Caliburn.Micro;

namespace Controls
{
    public partial class ExportGridViewMenuItem : RadMenuItem, IHandle<String>
    {
        /// <summary>
        /// The masked wrapper around the grid of the most recent export; Handle writes status text
        /// only once this has been set.
        /// </summary>
        private GridViewMasked _gridViewMasked;

        public ExportGridViewMenuItem()
        {
            InitializeComponent();
            IoC.Get<IEventAggregator>().Subscribe(this);
        }

        /// <summary>
        /// Called for any string published on the aggregator, including those sent by showMessage,
        /// and shows it on the grid wrapper.
        /// </summary>
        public void Handle(string message)
        {
            if (_gridViewMasked == null)
                return;
            _gridViewMasked.MessageText = message;
        }

        public static readonly DependencyProperty GridViewProperty = DependencyProperty.Register("GridView", typeof(RadGridView), typeof(ExportGridViewMenuItem), new PropertyMetadata());
        public RadGridView GridView
        {
            get { return (RadGridView)GetValue(GridViewProperty); }
            set { SetValue(GridViewProperty, value); }
        }

        private async void export_Click(object sender, RadRoutedEventArgs e)
        {
            var gridView = this.GridView;
            if (gridView == null)
                return;

            _gridViewMasked = gridView.ParentOfType<GridViewMasked>();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = " Excel 2007及以上版本 (*.xlsx)|*.xlsx";
            dialog.AddExtension = true;
            dialog.RestoreDirectory = true;
            var result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                showMessage("正在准备导出数据, 可能会卡顿，请耐心等候……");
                await AlreTraUtils.Util.Delay(100);

                ExportMetaData metaData = null;
                // When grouped, only the grouped column's distinct values are exported, not the
                // rows; both paths read the grid here on the UI thread, before the work moves to
                // the pool.
                if (gridView.IsGrouping)
                {
                    metaData = prepareMetaDataByGroupInfo(gridView);
                }
                else
                {
                    metaData = prepareMetaDataByWholeInfo(gridView);
                }
                

                metaData.ExportFilePath = dialog.FileName;
                showMessage("正在导出数据，请耐心等候……");
                await AlreTraUtils.Util.Delay(100);
                // From here the workbook is built and saved on a pool thread, so the click handler
                // returns without waiting for the file.
                ThreadPool.QueueUserWorkItem(export, metaData);
            }
        }

        private void export(object state)
        {
            ExportMetaData metaData = state as ExportMetaData;
            Workbook workbook = createWorkBook(metaData);
            XlsxFormatProvider provider = new XlsxFormatProvider();
            // A file that is locked or cannot be written is told on the grid; this runs on a pool
            // thread, where an uncaught exception would end the program.
            try
            {
                // FileMode.Create replaces an existing file of the same name.
                using (FileStream input = File.Open(metaData.ExportFilePath, FileMode.Create))
                {
                    provider.Export(workbook, input);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                showMessage("导出数据失败: " + ex.Message);
                return;
            }
            showMessage("导出数据成功!");
        }

        /// <summary>
        /// 按所见即所得的方式文本数据
        /// </summary>
        /// <param name="gridView"></param>
        /// <returns></returns>
        private ExportMetaData prepareMetaDataByWholeInfo(RadGridView gridView)
        {
            // Columns are taken in on-screen DisplayIndex order, skipping those canExport rejects;
            // row 0 holds the headers and row r holds item r - 1. For example, 3 items and 2
            // exportable columns give a 4 by 2 table.
            List<GridViewColumn> columns = gridView.Columns.Where(c => canExport(c)).OrderBy(c => c.DisplayIndex).ToList();
            int rowCount = gridView.Items.Count + 1;
            int colCount = columns.Count;
            ExportMetaData metaData = new ExportMetaData(rowCount, colCount);
            for (int r = 0; r < metaData.Row; r++)
            {
                for (int c = 0; c < metaData.Col; c++)
                {
                    GridViewColumn column = columns[c];
                    object value = string.Empty;
                    if (r == 0)
                    {
                        value = column.Header;
                    }
                    else if (column is GridViewBoundColumnBase)
                    {
                        // Only bound columns have a per-item value to read; other columns export
                        // as empty cells, and a null value becomes an empty string.
                        value = (column as GridViewBoundColumnBase).GetValueForItem(gridView.Items[r - 1]);
                    }
                    else
                    {
                        value = "";
                    }
                    metaData.Data[r, c] = value == null ? "" : value.ToString();
                }
            }
            return metaData;
        }

        /// <summary>
        /// 按分组的方式导出数据
        /// </summary>
        /// <param name="gridView"></param>
        /// <returns></returns>
        private ExportMetaData prepareMetaDataByGroupInfo(RadGridView gridView)
        {
            // Only the first group descriptor is used, cast as a ColumnGroupDescriptor; if its
            // column cannot be exported, the InvalidOperationException propagates out of
            // export_Click.
            GridViewColumn column = (gridView.GroupDescriptors[0] as ColumnGroupDescriptor).Column;
            if (!canExport(column))
            {
                throw new InvalidOperationException("该列不支持导出功能");
            }

            // The result is a one-column table holding the header and then one row per distinct
            // value, so 2 distinct values give 3 rows.
            List<Object> columnValues = gridView.GetDistinctValues(column, true).Cast<Object>().ToList();
            int rowCount = columnValues.Count + 1;
            int colCount = 1;
            ExportMetaData metaData = new ExportMetaData(rowCount, colCount);
            for (int r = 0; r < metaData.Row; r++)
            {
                object value = string.Empty;
                if (r == 0)
                {
                    value = column.Header;
                }
                else
                {
                    value = columnValues[r - 1];
                }
                metaData.Data[r, 0] = value == null ? "" : value.ToString();
            }
            return metaData;
        }

        private Workbook createWorkBook(ExportMetaData metaData)
        {
            Workbook wb = new Workbook();
            Worksheet ws = wb.Worksheets.Add();
            for (int r = 0; r < metaData.Row; r++)
            {
                for (int c = 0; c < metaData.Col; c++)
                {
                    CellSelection cell = ws.Cells[r, c];
                    if (r == 0)
                    {
                        cell.SetIsBold(true);
                    }
                    // Every cell gets the text format "@", so values are stored as the strings
                    // prepared earlier rather than being read as numbers or dates.
                    cell.SetFormat(new CellValueFormat("@"));
                    cell.SetValue(metaData.Data[r, c]);
                }
                // Filling the cells covers 0 to 89 percent using integer division; with Row = 4
                // the steps are 0, 22, 45 and 67.
                Percent = r * 90 / metaData.Row;
            }

            for (int i = 0; i < metaData.Col; i++)
            {
                ColumnSelection columnSelection = ws.Columns[i];
                columnSelection.AutoFitWidth();
                // Each column is auto-fitted and then widened by 20. The last 10 percent is spread
                // over the columns, so Col = 2 gives 90 and then 95.
                double width = columnSelection.GetWidth().Value.Value;
                columnSelection.SetWidth(new ColumnWidth(width + 20, true));
                Percent = 90 + i * 10 / metaData.Col;
            }
            return wb;
        }

        /// <summary>
        /// A rectangular string table whose row 0 is the header row; its size is fixed at
        /// construction, and ExportFilePath is filled in after the data.
        /// </summary>
        class ExportMetaData
        {
            public ExportMetaData(int row, int col)
            {
                Row = row;
                Col = col;
                Data = new string[Row, Col];
            }

            public int Row { get; private set; }
            public int Col { get; private set; }
            public string[,] Data { get; private set; }
            public string ExportFilePath { get; set; }
        }

        private int _percent;
        /// <summary>
        /// 生成excel的过程
        /// </summary>
        private int Percent
        {
            get
            {
                return _percent;
            }
            // Publishes only when the value changes, so many rows that map to the same percent
            // produce one message; createWorkBook sets it from the pool thread.
            set
            {
                if (_percent != value)
                {
                    _percent = value;
                    showMessage("正在导出数据,已完成" + _percent + "%");
                }
            }
        }

        private bool canExport(GridViewColumn column)
        {
            // Hidden columns are never exported, and an explicit false on the CanExport attached
            // property also excludes a column; unset or true lets it through.
            if (!column.IsVisible)
            {
                return false;
            }

            var value = column.GetValue(Attach.GridViewHelper.CanExportProperty) as bool?;
            if (value.HasValue && !value.Value)
            {
                return false;
            }
            return true;
        }

        private void showMessage(string message)
        {
            IoC.Get<IEventAggregator>().Publish(message);
        }

    }

}
