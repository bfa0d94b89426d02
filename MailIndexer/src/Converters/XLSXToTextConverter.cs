/*
 * Extracts the shared-string text of every worksheet in an .xlsx and concatenates it with no
 * separators. The private Convert pairs each sheet listed in the workbook with its worksheet part,
 * then looks up every shared-string cell in the workbook's shared string table.
 */
using System;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace MailIndexer.Converters
{
    public partial class XLSXToTextConverter
    {
        static string Convert(SpreadsheetDocument xlDoc)
        {
            var wBookPart = xlDoc.WorkbookPart;
            var worksheetParts = wBookPart.WorksheetParts;

            // Returns null instead of text when the workbook part reports no worksheet parts.
            if (worksheetParts == null)
            {
                return null;
            }

            // Get all sheets in spread sheet document
            var sheets = wBookPart.Workbook.Descendants<Sheet>();

            StringBuilder sb = new StringBuilder();

            // For each sheet, collect its shared string values
            foreach (var sheet in sheets)
            {
                // A sheet is paired with the part that its relationship id names, whatever the
                // part's file is called and however many sheets there are.
                foreach (var xlPart in worksheetParts)//iterates through the tabs of the excel doc
                {
                    Worksheet wSheet = xlPart.Worksheet;
                    // Seek for the specific sheet
                    if (wBookPart.GetPartById(sheet.Id) == xlPart)
                    {
                        // Iterate the cells in the previous selected tab (sheet)
                        foreach (var sheetdata in wSheet)
                        {
                            // Only the SheetData child holds rows; other worksheet children are
                            // skipped.
                            if (sheetdata.GetType() == typeof(SheetData))
                            {
                                SheetData rows = (SheetData)sheetdata;
                                foreach (Row r in rows)
                                {
                                    foreach (Cell c in r)
                                    {
                                        // Only shared-string cells are read; numbers, booleans,
                                        // inline strings and formula results add nothing.
                                        if (c.DataType != null && c.DataType == CellValues.SharedString)
                                        {
                                            // For these cells the value is an index into the
                                            // shared string table. A value of 3 selects the fourth
                                            // item, whose InnerText joins all of its runs.
                                            var strid = int.Parse(c.CellValue.Text);
                                            var value = wBookPart.SharedStringTablePart.SharedStringTable.ChildElements[strid].InnerText;
                                            // Values are appended back to back, so cells holding
                                            // Foo and Bar give FooBar.
                                            sb.Append(string.Format("{0}", value));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }
    }
}
