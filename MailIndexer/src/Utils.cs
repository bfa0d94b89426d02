/*
 * Holds two helpers: a deep copy made by binary-serializing an object and reading it back, and a
 * date parser that also reports whether the input had a time part.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MailIndexer
{
    public class Utils
    {
        /// <summary>
        /// The serializable check looks at the static type T and runs before the null check. The
        /// copy shares no object references with the source.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            var type = typeof(T);

            if (!type.IsSerializable)
            {
                throw new Exception("The source object must be serializable");
            }

            if (obj == null)
            {
                throw new Exception("The source object must not be null");
            }

            T result = default(T);

            using (var memoryStream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(memoryStream, obj);
                memoryStream.Seek(0, SeekOrigin.Begin);
                result = (T)formatter.Deserialize(memoryStream);
                memoryStream.Close();
            }

            return result;
        }

        /// <summary>
        /// Tries each date/time pattern of the current UI culture in turn, parsing with the
        /// invariant culture. The first match wins, and the time flag is set when its pattern
        /// contains a time specifier: "dd.MM.yyyy" gives false, "dd.MM.yyyy HH:mm" gives true. If
        /// no pattern fits, a general current-culture parse is tried, and the time flag is set
        /// when the text has a ':' or the parsed value a time of day ("1/15/2024" gives false).
        /// </summary>
        public static bool ParseDateTimeWithTimeDifferentiation(string str, out bool bOutTimePresent, out DateTime? dateTime)
        {
            var formatInfo = CultureInfo.CurrentUICulture.DateTimeFormat;
            DateTime parsed;
            var styles = DateTimeStyles.AllowLeadingWhite |
                         DateTimeStyles.AllowTrailingWhite |
                         DateTimeStyles.AllowInnerWhite |
                         DateTimeStyles.AssumeLocal;
            foreach (var pattern in formatInfo.GetAllDateTimePatterns())
            {
                if (DateTime.TryParseExact(str, pattern, CultureInfo.InvariantCulture, styles, out parsed))
                {
                    bOutTimePresent = pattern.IndexOfAny(new[] { 'H', 'h', 'm', 's', 'f', 'F', 't', 'z' }) != -1;
                    dateTime = parsed;
                    return true;
                }
            }
            if (DateTime.TryParse(str, out parsed))
            {
                bOutTimePresent = str.IndexOf(':') >= 0 || parsed.TimeOfDay != TimeSpan.Zero;
                dateTime = parsed;
                return true;
            }
            bOutTimePresent = false;
            dateTime = null;
            return false;
        }
    }
}
