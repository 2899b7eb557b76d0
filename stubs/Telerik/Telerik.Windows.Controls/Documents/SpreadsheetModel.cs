// Stand-in for Telerik UI for WPF (not served): the spreadsheet model of Telerik.Windows.Documents.Spreadsheet
// (Workbook, Worksheet, cell and column selections) as far as the grid export fills it. XlsxFormatProvider
// writes it out as .xlsx.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telerik.Windows.Documents.Spreadsheet.Model
{
    public class Workbook
    {
        private readonly WorksheetCollection _worksheets = new WorksheetCollection();

        public WorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }
    }

    public class WorksheetCollection : ReadOnlyCollection<Worksheet>
    {
        internal WorksheetCollection()
            : base(new List<Worksheet>())
        {
        }

        /// <summary>Adds a sheet named SheetN (N its number) and returns it.</summary>
        public Worksheet Add()
        {
            var worksheet = new Worksheet("Sheet" + (Count + 1));
            Items.Add(worksheet);
            return worksheet;
        }
    }

    public class Worksheet
    {
        /// <summary>The width, in device-independent pixels, of a column nobody set.</summary>
        public const double DefaultColumnWidth = 65;

        private readonly Dictionary<long, CellData> _cells = new Dictionary<long, CellData>();
        private readonly Dictionary<int, ColumnWidth> _columnWidths = new Dictionary<int, ColumnWidth>();

        internal Worksheet(string name)
        {
            Name = name;
            Cells = new Cells(this);
            Columns = new Columns(this);
        }

        public string Name { get; private set; }
        public Cells Cells { get; private set; }
        public Columns Columns { get; private set; }

        internal CellData GetCell(int row, int column)
        {
            long key = ((long)row << 20) | (uint)column;
            CellData cell;
            if (!_cells.TryGetValue(key, out cell))
            {
                cell = new CellData(row, column);
                _cells.Add(key, cell);
            }
            return cell;
        }

        /// <summary>Every cell that has been set, row by row, left to right.</summary>
        internal IEnumerable<CellData> UsedCells
        {
            get { return _cells.Values.OrderBy(c => c.Row).ThenBy(c => c.Column); }
        }

        internal ColumnWidth GetColumnWidth(int column)
        {
            ColumnWidth width;
            return _columnWidths.TryGetValue(column, out width) ? width : new ColumnWidth(DefaultColumnWidth, false);
        }

        internal void SetColumnWidth(int column, ColumnWidth width)
        {
            _columnWidths[column] = width;
        }

        /// <summary>Columns whose width was set, by index.</summary>
        internal IEnumerable<KeyValuePair<int, ColumnWidth>> ColumnWidths
        {
            get { return _columnWidths.OrderBy(p => p.Key); }
        }
    }

    /// <summary>What a cell holds: its value as text, its format and boldness.</summary>
    internal class CellData
    {
        public CellData(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public string Text { get; set; }
        public bool IsBold { get; set; }
        public CellValueFormat Format { get; set; }
    }

    public class Cells
    {
        private readonly Worksheet _worksheet;

        internal Cells(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public CellSelection this[int rowIndex, int columnIndex]
        {
            get { return new CellSelection(_worksheet, rowIndex, columnIndex); }
        }
    }

    public class CellSelection
    {
        private readonly Worksheet _worksheet;
        private readonly int _row;
        private readonly int _column;

        internal CellSelection(Worksheet worksheet, int row, int column)
        {
            _worksheet = worksheet;
            _row = row;
            _column = column;
        }

        /// <summary>Sets the value as text (the export gives every cell the text format "@").</summary>
        public void SetValue(string value)
        {
            _worksheet.GetCell(_row, _column).Text = value ?? string.Empty;
        }

        public void SetIsBold(bool value)
        {
            _worksheet.GetCell(_row, _column).IsBold = value;
        }

        public void SetFormat(CellValueFormat value)
        {
            _worksheet.GetCell(_row, _column).Format = value;
        }
    }

    public class CellValueFormat
    {
        public CellValueFormat(string formatString)
        {
            FormatString = formatString;
        }

        public string FormatString { get; private set; }
    }

    public class Columns
    {
        private readonly Worksheet _worksheet;

        internal Columns(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public ColumnSelection this[int columnIndex]
        {
            get { return new ColumnSelection(_worksheet, columnIndex); }
        }
    }

    public class ColumnSelection
    {
        /// <summary>Estimated pixel widths of Calibri 11 characters: narrow (Latin), wide (CJK and full-width).</summary>
        private const double NarrowCharWidth = 7;
        private const double WideCharWidth = 14;
        private const double BoldFactor = 1.1;
        private const double CellPadding = 5;

        private readonly Worksheet _worksheet;
        private readonly int _column;

        internal ColumnSelection(Worksheet worksheet, int column)
        {
            _worksheet = worksheet;
            _column = column;
        }

        public RangePropertyValue<ColumnWidth> GetWidth()
        {
            return new RangePropertyValue<ColumnWidth>(_worksheet.GetColumnWidth(_column));
        }

        public void SetWidth(ColumnWidth value)
        {
            _worksheet.SetColumnWidth(_column, value);
        }

        /// <summary>Sets the width, in device-independent pixels, to the widest text in the column (the default width when the column is empty).</summary>
        public void AutoFitWidth()
        {
            double widest = 0;
            foreach (var cell in _worksheet.UsedCells.Where(c => c.Column == _column))
            {
                widest = Math.Max(widest, textWidth(cell.Text, cell.IsBold));
            }
            _worksheet.SetColumnWidth(_column, new ColumnWidth(widest > 0 ? widest + CellPadding : Worksheet.DefaultColumnWidth, false));
        }

        private static double textWidth(string text, bool bold)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            double width = text.Sum(ch => isWide(ch) ? WideCharWidth : NarrowCharWidth);
            return bold ? width * BoldFactor : width;
        }

        private static bool isWide(char ch)
        {
            return (ch >= 0x1100 && ch <= 0x115F) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
                || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60)
                || (ch >= 0xFFE0 && ch <= 0xFFE6);
        }
    }

    /// <summary>A column width in device-independent pixels (the export writes every width as custom).</summary>
    public class ColumnWidth
    {
        public ColumnWidth(double value, bool isCustom)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    /// <summary>The value of a property over a range.</summary>
    public class RangePropertyValue<T>
    {
        public RangePropertyValue(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
