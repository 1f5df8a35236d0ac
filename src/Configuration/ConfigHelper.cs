/*
 * Reads the "telerik/showcases" configuration section once and exposes it. It also defines the
 * per-provider settings element and the collection that holds those elements, keyed by provider
 * name. The section's GenericContentProviders list and default provider are what the manager and
 * admin panel read to decide which providers exist.
 */
using System.Configuration;

namespace Telerik.Showcases.Configuration
{
    public class ConfigHelper
    {
        /// <summary>
        /// Loaded once, when the class is first used; the cast assumes the section is declared with
        /// this handler type.
        /// </summary>
        private static SectionHandler handler =(SectionHandler)ConfigurationManager.GetSection("telerik/showcases");

        public static SectionHandler Handler
        {
            get { return ConfigHelper.handler; }
        }
    }

    public class GenericContentElement : ConfigurationElement
    {
        public GenericContentElement()
        { }

        public GenericContentElement(string providerName)
        {
            this.ProviderName = providerName;
        }

        [ConfigurationProperty("providerName", DefaultValue = "", IsRequired = true)]
        public string ProviderName
        {
            get { return (string)this["providerName"]; }
            set { this["providerName"] = value; }
        }

        [ConfigurationProperty("publicationDateField", DefaultValue = "Publication_Date", IsRequired = true)]
        public string PublicationDateField
        {
            get { return (string)this["publicationDateField"]; }
            set { this["publicationDateField"] = value; }
        }

        [ConfigurationProperty("urlCacheMode", DefaultValue = "All", IsRequired = false)]
        public Telerik.Cms.Engine.UrlCacheMode UrlCacheMode
        {
            // The stored value defaults to "All" and is read back as the engine's UrlCacheMode
            // enum.
            get { return (Telerik.Cms.Engine.UrlCacheMode)this["urlCacheMode"]; }
            set { this["urlCacheMode"] = value; }
        }

    }

    public class GenericContentSettingsCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new GenericContentElement();
        }

        protected override ConfigurationElement CreateNewElement(string elementName)
        {
            // The element name passed in by the configuration system becomes the element's
            // provider name.
            return new GenericContentElement(elementName);
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The provider name is the element's key in the collection, so each configured
            // provider needs a distinct name.
            return ((GenericContentElement)element).ProviderName;
        }

        public void Insert(GenericContentElement element)
        {
            BaseAdd(element);
        }
    }
}
