/*
 * Chooses the Word, Excel or PowerPoint text extractor by file extension, working from a path or
 * from bytes in memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace MailIndexer.Converters
{
    public abstract class OpenXMLConverter
    {
        public static string Convert(string filePath)
        {
            // Trimming dots and lower-casing accepts both .DOCX and docx; anything other than
            // docx, xlsx or pptx throws ArgumentException.
            var ext = Path.GetExtension(filePath).ToLower().Trim('.').ToLower();
            switch (ext)
            {
                case "docx":
                    return WordConverter.Convert(filePath);
                case "xlsx":
                    return XLSXToTextConverter.Convert(filePath);
                case "pptx":
                    return PPTToTxtConverter.Convert(filePath);

                default:
                    throw new ArgumentException("Extension not supported.");
            }
        }

        public static string Convert(byte[] data, string extension)
        {
            // The bytes are wrapped in a MemoryStream positioned at the start, so the extractor
            // can open the package without a file on disk.
            var ms = new MemoryStream(data);
            ms.Position = 0;

            var ext = extension.ToLower().Trim('.').ToLower();
            switch (ext)
            {
                case "docx":
                    return WordConverter.Convert(ms);
                case "xlsx":
                    return XLSXToTextConverter.Convert(ms);
                case "pptx":
                    return PPTToTxtConverter.Convert(ms);

                default:
                    throw new ArgumentException("Extension not supported.");
            }
        }

        /// <summary>
        /// Lets callers check an extension before calling Convert instead of catching its
        /// exception; accepts any case, with or without a leading dot.
        /// </summary>
        public static bool ExtentionsSupported(string ext)
        {
            string[] openDocumentsExts = { "docx", "xlsx", "pptx" };
            if (openDocumentsExts.Contains(ext.ToLower().Trim('.')))
                return true;
            return false;
        }
    }
}
