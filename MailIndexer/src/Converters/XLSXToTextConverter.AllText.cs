/*
 * Reads an .xlsx workbook read-only, from a path or a stream, and flattens the cell values of
 * every worksheet into one string. Both Convert overloads open the document, pass it to GetAllText
 * and dispose it before returning the text. GetAllText reads each worksheet's XML in sequence with
 * OpenXmlReader instead of loading the whole sheet.
 */
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace MailIndexer.Converters
{
    public partial class XLSXToTextConverter
    {
        public static string Convert(string filePath)
        {
            string allText = null;

            using (SpreadsheetDocument
                spreadsheetDocument = SpreadsheetDocument.Open(filePath,false )) {

                allText = GetAllText(spreadsheetDocument);

            }
            return allText;

        }

      

        public static string Convert(System.IO.Stream s)
        {
            string allText = null;

            using (SpreadsheetDocument
                spreadsheetDocument = SpreadsheetDocument.Open(s, false)) {

                allText = GetAllText(spreadsheetDocument);

            }
            return allText;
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
