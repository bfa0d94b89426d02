/*
 * Holds a search location's name, group and path as plain settable values.
 */
namespace MailIndexer.UI
{
    public class SearchLocation
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public string Path { get; set; }
    }
}
