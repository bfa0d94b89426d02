/*
 * Reads a configuration section that contains a SearchLocations collection. Each "add" element in
 * it must carry a name, a group and a path, and the name is the element's key.
 */
using System.Configuration;

namespace MailIndexer.UI
{
    public class SearchLocationsSection : ConfigurationSection
    {
        public const string SectionName = "SearchLocationsSection";
        private const string SearchLocationsCollectionName = "SearchLocations";

        /// <summary>
        /// The elements are read from the SearchLocations child, and each item in it is written as
        /// an "add" tag.
        /// </summary>
        [ConfigurationProperty(SearchLocationsCollectionName)]
        [ConfigurationCollection(typeof(SearchLocationsCollection), AddItemName = "add")]
        public SearchLocationsCollection SearchLocations
        {
            get { return (SearchLocationsCollection)base[SearchLocationsCollectionName]; }
        }
    }

    public class SearchLocationsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SearchLocationElement();
        }

        /// <summary>
        /// The Name serves as the key, so each name must be unique within the collection.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SearchLocationElement)element).Name;
        }
    }


    public class SearchLocationElement : ConfigurationElement
    {
        /// <summary>
        /// Because all three attributes are required, reading the section fails when any of them is
        /// missing.
        /// </summary>
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)base["name"]; }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("group", IsRequired = true)]
        public string Group
        {
            get { return (string)base["group"]; }
            set { base["group"] = value; }
        }

        [ConfigurationProperty("path", IsRequired = true)]
        public string Path
        {
            get { return (string)base["path"]; }
            set { base["path"] = value; }
        }
    }
}
