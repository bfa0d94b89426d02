/*
 * Extracts plain text from a .docx by walking the element tree of its main document part
 * recursively.
 */
using System;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Text = DocumentFormat.OpenXml.Wordprocessing.Text;

namespace MailIndexer.Converters
{
    public class WordConverter
    {
        public static string Convert(string filePath)
        {
            string output;
            // Opened read-only. Only MainDocumentPart is read, so text held in other parts, such
            // as headers, is left out.
            using (var doc = WordprocessingDocument.Open(filePath, false))
            {
                output = GetPlainText(doc.MainDocumentPart.Document);
            }
            return output;
        }

        public static string Convert(System.IO.Stream s)
        {
            string output;
            using (var doc = WordprocessingDocument.Open(s, false))
            {
                output = GetPlainText(doc.MainDocumentPart.Document);

            }
            return output;
        }

        /// <summary>
        /// Recurses through every element and matches on local name: t adds its text, cr and br add
        /// a line break, tab adds a tab character, and anything else is descended into.
        /// </summary>
        static string GetPlainText(OpenXmlElement root)
        {
            StringBuilder sb = new StringBuilder();
            foreach (OpenXmlElement element in root.Elements())
            {
                switch (element.LocalName)
                {
                    // Text
                    case "t":
                        sb.Append(element.InnerText);
                        break;
                    case "cr":
                    case "br":
                        sb.Append(Environment.NewLine); break;
                    // Tab
                    case "tab":
                        sb.Append("\t"); break;
                    // Paragraph -> add a new line.
                    case "p":
                        sb.Append(GetPlainText(element));
                        // AppendLine after appending NewLine gives two line breaks per paragraph,
                        // so a paragraph reading Hi becomes Hi\r\n\r\n.
                        sb.AppendLine(Environment.NewLine);
                        break;

                    default:
                        sb.Append(GetPlainText(element));
                        break;
                }

            }
            return sb.ToString();
        }
    }
}
