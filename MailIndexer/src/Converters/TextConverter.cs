/*
 * Decodes a whole byte array as text with StreamReader, which detects the encoding from a
 * byte-order mark and otherwise uses UTF-8. It also reports whether an extension is txt or log,
 * ignoring case and surrounding dots.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.AccessControl;


namespace MailIndexer.Converters
{
    public class TextConverter
    {
       
        public static string Convert(byte[] data)
        {
            string text = null;

            using (var ms = new MemoryStream(data)) {

                ms.Position = 0;

                StreamReader reader = new StreamReader(ms);
                text = reader.ReadToEnd();

                reader.Close();
            }

            return text;
        }

        public static bool ExtentionsSupported(string ext)
        {
            
            if (new[] { "txt","log" }.Contains(ext.ToLower().Trim('.'))) {
                return true;
            }
            return false;
        }
    }
}
