using System.Configuration;

namespace Telerik.Showcases.Configuration
{
    /// <summary>
    /// The "telerik/showcases" configuration section: the default content provider and one
    /// element per content provider that holds showcases.
    /// </summary>
    public class SectionHandler : ConfigurationSection
    {
        [ConfigurationProperty("defaultContentProvider", DefaultValue = "")]
        public string DefaultContentProvider
        {
            get { return (string)this["defaultContentProvider"]; }
            set { this["defaultContentProvider"] = value; }
        }

        [ConfigurationProperty("genericContentProviders")]
        public GenericContentSettingsCollection GenericContentProviders
        {
            get { return (GenericContentSettingsCollection)this["genericContentProviders"]; }
        }
    }
}
