/*
 * Pairs a display label with a name. Lists show only the label, through ToString.
 */
namespace MailIndexer.UI
{
    public class NameLabel
    {
        public string Label { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }
}
