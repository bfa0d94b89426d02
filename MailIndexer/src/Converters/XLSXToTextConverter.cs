/*
 * Reads an .xlsx workbook read-only, from a path or a stream, and flattens the cell values of
 * every worksheet into one string. Both Convert overloads open the document, pass it to GetAllText
 * and dispose it before returning the text. GetAllText reads each worksheet's XML in sequence with
 * OpenXmlReader instead of loading the whole sheet.
 * The private Convert beside them extracts only the shared-string text of every worksheet and
 * concatenates it with no separators. It pairs each sheet listed in the workbook with its worksheet
 * part, then looks up every shared-string cell in the workbook's shared string table.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace MailIndexer.Converters
{
    public partial class XLSXToTextConverter
    {
        static string Convert(SpreadsheetDocument xlDoc)
        {
            var wBookPart = xlDoc.WorkbookPart;
            var wSheetPart = wBookPart.WorksheetParts;

            // Returns null instead of text when the workbook part reports no worksheet parts.
            if (wSheetPart == null)
            {
                return null;
            }

            // Get all sheets in spread sheet document
            var sheetId = wBookPart.Workbook.Descendants<Sheet>();

            StringBuilder sb = new StringBuilder();

            // For each sheet, collect its shared string values
            foreach (var DOCsheet in sheetId)
            {
                // A sheet is paired with the part that its relationship id names, whatever the
                // part's file is called and however many sheets there are.
                foreach (var xlPart in wSheetPart)//iterates through the tabs of the excel doc
                {
                    Worksheet wSheet = xlPart.Worksheet;
                    // Seek for the specific sheet
                    if (wBookPart.GetPartById(DOCsheet.Id) == xlPart)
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

    public partial class XLSXToTextConverter
    {
        public static string Convert(string filePath)
        {
            string allTest = null;

            using (SpreadsheetDocument
                spreadsheetDocument = SpreadsheetDocument.Open(filePath,false )) {

                allTest = GetAllText(spreadsheetDocument);

            }
            return allTest;

        }

      

        public static string Convert(System.IO.Stream s)
        {
            string allTest = null;

            using (SpreadsheetDocument
                spreadsheetDocument = SpreadsheetDocument.Open(s, false)) {

                allTest = GetAllText(spreadsheetDocument);

            }
            return allTest;
        }


        /// <summary>
        /// Each cell adds its text and then one space, and a line break is added whenever the
        /// reader is on a Row element.
        /// </summary>
        private static string GetAllText(SpreadsheetDocument spreadsheetDocument)
        {

            StringBuilder sb = new StringBuilder();

            WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;

            foreach (WorksheetPart worksheetPart in workbookPart.WorksheetParts) {
                using (OpenXmlReader reader = OpenXmlReader.Create(worksheetPart)) {
                    while (reader.Read()) {

                        if (reader.ElementType == typeof(Cell)) {

                            Cell c = (Cell)reader.LoadCurrentElement();

                            // A shared-string cell stores a zero-based index into the shared string
                            // table, so a value of 3 selects the fourth SharedStringItem.
                            if (c.DataType != null && c.DataType == CellValues.SharedString) {

                                SharedStringItem ssi = workbookPart.SharedStringTablePart.SharedStringTable
                                    .Elements<SharedStringItem>().ElementAt<SharedStringItem>(int.Parse(c.CellValue.InnerText));

                                sb.Append(ssi.InnerText);
                                sb.Append(" ");

                            }
                            else {
                                // Other cells give their raw stored text, and a cell with no CellValue
                                // appends nothing but the separating space.
                                var value = c.CellValue?.InnerText;
                                sb.Append(value);
                                sb.Append(" ");
                            }



                        }
                        if (reader.ElementType == typeof(Row)) {

                            sb.AppendLine();
                        }

                    }
                }

            }

            return sb.ToString();
        }
    }
}
