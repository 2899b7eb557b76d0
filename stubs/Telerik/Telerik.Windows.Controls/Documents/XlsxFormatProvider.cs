// Stand-in for Telerik UI for WPF (not served): the .xlsx export of Telerik.Windows.Documents.Spreadsheet,
// handing the writing on to the Open XML SDK (DocumentFormat.OpenXml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Telerik.Windows.Documents.Spreadsheet.Model;
using Workbook = Telerik.Windows.Documents.Spreadsheet.Model.Workbook;
using Worksheet = Telerik.Windows.Documents.Spreadsheet.Model.Worksheet;
using CellValueFormat = Telerik.Windows.Documents.Spreadsheet.Model.CellValueFormat;
using OpenXmlWorkbook = DocumentFormat.OpenXml.Spreadsheet.Workbook;
using OpenXmlWorksheet = DocumentFormat.OpenXml.Spreadsheet.Worksheet;

namespace Telerik.Windows.Documents.Spreadsheet.FormatProviders.OpenXml.Xlsx
{
    /// <summary>
    /// Writes the model workbook as an .xlsx package through the Open XML SDK. Export adds one
    /// worksheet part per sheet and builds each with buildWorksheet, which collects every cell text
    /// into a shared string list and each bold/number-format pair into a StyleTable. The styles and
    /// shared strings parts are written only after all sheets, because building the sheets is what
    /// fills them.
    /// </summary>
    public class XlsxFormatProvider
    {
        /// <summary>Excel's built-in number format id of the text format "@".</summary>
        private const uint TextFormatId = 49;

        /// <summary>Writes the workbook to the stream as an .xlsx package; the stream is left open.</summary>
        public void Export(Workbook workbook, Stream output)
        {
            using (var document = SpreadsheetDocument.Create(output, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new OpenXmlWorkbook();
                var sheets = workbookPart.Workbook.AppendChild(new Sheets());

                var styles = new StyleTable();
                var sharedStrings = new List<string>();
                var sharedStringIndex = new Dictionary<string, int>();

                uint sheetId = 1;
                foreach (var worksheet in workbook.Worksheets)
                {
                    var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    worksheetPart.Worksheet = buildWorksheet(worksheet, styles, sharedStrings, sharedStringIndex);
                    sheets.AppendChild(new Sheet
                    {
                        Id = workbookPart.GetIdOfPart(worksheetPart),
                        SheetId = sheetId++,
                        Name = worksheet.Name
                    });
                }

                var stylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
                stylesPart.Stylesheet = styles.ToStylesheet();

                var sharedStringPart = workbookPart.AddNewPart<SharedStringTablePart>();
                sharedStringPart.SharedStringTable = new SharedStringTable(
                    sharedStrings.Select(s => new SharedStringItem(new Text(s) { Space = SpaceProcessingModeValues.Preserve })))
                {
                    Count = (uint)sharedStrings.Count,
                    UniqueCount = (uint)sharedStrings.Count
                };

                workbookPart.Workbook.Save();
            }
        }

        private static OpenXmlWorksheet buildWorksheet(Worksheet worksheet, StyleTable styles, List<string> sharedStrings, Dictionary<string, int> sharedStringIndex)
        {
            var result = new OpenXmlWorksheet();

            var widths = worksheet.ColumnWidths.ToList();
            if (widths.Count > 0)
            {
                var columns = new DocumentFormat.OpenXml.Spreadsheet.Columns();
                foreach (var width in widths)
                {
                    uint index = (uint)width.Key + 1;
                    columns.AppendChild(new Column
                    {
                        Min = index,
                        Max = index,
                        Width = pixelsToCharacters(width.Value.Value),
                        CustomWidth = true
                    });
                }
                result.AppendChild(columns);
            }

            var sheetData = new SheetData();
            foreach (var rowCells in worksheet.UsedCells.GroupBy(c => c.Row))
            {
                var row = new Row { RowIndex = (uint)rowCells.Key + 1 };
                foreach (var cellData in rowCells)
                {
                    var cell = new Cell { CellReference = columnName(cellData.Column) + (cellData.Row + 1) };
                    // Only boldness and the text format "@" reach the style; in this stub any
                    // other format string falls back to General, unlike Telerik's provider, which
                    // exports the cell's number format.
                    uint styleIndex = styles.IndexOf(cellData.IsBold, cellData.Format);
                    if (styleIndex != 0)
                    {
                        cell.StyleIndex = styleIndex;
                    }
                    if (cellData.Text != null)
                    {
                        int index;
                        if (!sharedStringIndex.TryGetValue(cellData.Text, out index))
                        {
                            index = sharedStrings.Count;
                            sharedStrings.Add(cellData.Text);
                            sharedStringIndex.Add(cellData.Text, index);
                        }
                        // In this stub every cell value is written as a shared string, so numbers
                        // and dates export as text; Telerik's provider writes typed values as
                        // numbers.
                        cell.DataType = CellValues.SharedString;
                        cell.CellValue = new CellValue(index.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    row.AppendChild(cell);
                }
                sheetData.AppendChild(row);
            }
            result.AppendChild(sheetData);
            return result;
        }

        /// <summary>Excel column width (characters of the 7-pixel maximum digit width, 5 pixels padding) of a pixel width.</summary>
        private static double pixelsToCharacters(double pixels)
        {
            double characters = Math.Max(0, pixels - 5) / 7;
            return Math.Truncate(characters * 256) / 256;
        }

        /// <summary>0 → A, 25 → Z, 26 → AA.</summary>
        private static string columnName(int column)
        {
            string name = string.Empty;
            int n = column + 1;
            while (n > 0)
            {
                int rest = (n - 1) % 26;
                name = (char)('A' + rest) + name;
                n = (n - 1) / 26;
            }
            return name;
        }

        /// <summary>The cell formats (boldness and number format: General or text) used, index 0 being the default.</summary>
        private class StyleTable
        {
            private readonly List<System.Tuple<bool, uint>> _formats = new List<System.Tuple<bool, uint>> { System.Tuple.Create(false, 0u) };

            public uint IndexOf(bool bold, CellValueFormat format)
            {
                uint numberFormatId = numberFormatIdOf(format);
                var key = System.Tuple.Create(bold, numberFormatId);
                int index = _formats.IndexOf(key);
                if (index < 0)
                {
                    index = _formats.Count;
                    _formats.Add(key);
                }
                return (uint)index;
            }

            private uint numberFormatIdOf(CellValueFormat format)
            {
                return format != null && format.FormatString == "@" ? TextFormatId : 0;
            }

            public Stylesheet ToStylesheet()
            {
                var stylesheet = new Stylesheet();
                stylesheet.AppendChild(new Fonts(
                    new Font(new FontSize { Val = 11 }, new FontName { Val = "Calibri" }),
                    new Font(new Bold(), new FontSize { Val = 11 }, new FontName { Val = "Calibri" }))
                { Count = 2 });
                stylesheet.AppendChild(new Fills(
                    new Fill(new PatternFill { PatternType = PatternValues.None }),
                    new Fill(new PatternFill { PatternType = PatternValues.Gray125 }))
                { Count = 2 });
                stylesheet.AppendChild(new Borders(
                    new Border(new LeftBorder(), new RightBorder(), new TopBorder(), new BottomBorder(), new DiagonalBorder()))
                { Count = 1 });
                stylesheet.AppendChild(new CellStyleFormats(
                    new CellFormat { NumberFormatId = 0, FontId = 0, FillId = 0, BorderId = 0 })
                { Count = 1 });
                stylesheet.AppendChild(new CellFormats(_formats.Select(f => new CellFormat
                {
                    NumberFormatId = f.Item2,
                    FontId = f.Item1 ? 1u : 0u,
                    FillId = 0,
                    BorderId = 0,
                    FormatId = 0,
                    ApplyFont = f.Item1 ? true : (bool?)null,
                    ApplyNumberFormat = f.Item2 != 0 ? true : (bool?)null
                }))
                { Count = (uint)_formats.Count });
                stylesheet.AppendChild(new CellStyles(
                    new CellStyle { Name = "Normal", FormatId = 0, BuiltinId = 0 })
                { Count = 1 });
                return stylesheet;
            }
        }
    }
}
