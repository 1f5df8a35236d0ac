// Stand-in for the CMS host: content items, their providers read from the host's own
// "telerik/cms" section, and an in-memory store that lives as long as the process.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Xml;
using Telerik.Security.Permissions;

namespace Telerik.Cms.Engine
{
    public enum MetaValueTypes
    {
        ShortText,
        Boolean,
        Guid
    }

    public enum SearchCondition
    {
        Equal
    }

    public enum JoinType
    {
        And
    }

    public enum UrlCacheMode
    {
        All
    }

    public interface IContent
    {
        Guid ID { get; }
        string Url { get; }
        string MimeType { get; }
        object Content { get; set; }
        object GetMetaData(string key);
        void SetMetaData(string key, object value);
    }

    public interface IMetaSearchInfo
    {
        bool Matches(IContent content);
    }

    /// <summary>
    /// Matches the items whose metadata under the key equals the value.
    /// </summary>
    public class MetaSearchInfo : IMetaSearchInfo
    {
        private string key;
        private object value;

        /// <summary>
        /// The value type, search condition and join type are dropped in this stub, so each filter
        /// only tests the metadata value for equality, unlike the host's class, which builds its
        /// search from them.
        /// </summary>
        public MetaSearchInfo(MetaValueTypes valueType, string key, object value, SearchCondition condition, JoinType join)
        {
            this.key = key;
            this.value = value;
        }

        public bool Matches(IContent content)
        {
            return object.Equals(content.GetMetaData(this.key), this.value);
        }
    }

    /// <summary>
    /// A provider as the host configures it: its admin template, its meta fields and the rights
    /// denied on it.
    /// </summary>
    public class ContentProvider
    {
        public string Name;
        public string CommandPanelTemplate;
        public Dictionary<string, MetaValueTypes> MetaFields = new Dictionary<string, MetaValueTypes>();
        public List<CrudRights> DeniedRights = new List<CrudRights>();
    }

    /// <summary>
    /// Reads the "telerik/cms" section: one &lt;add name commandPanelTemplate metaFields deny&gt;
    /// per provider, metaFields as "Name:Type,...", deny as "Right,...".
    /// </summary>
    public class ContentProvidersSection : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            Dictionary<string, ContentProvider> providers = new Dictionary<string, ContentProvider>();
            foreach (XmlElement element in section.SelectNodes("add"))
            {
                ContentProvider provider = new ContentProvider();
                provider.Name = element.GetAttribute("name");
                provider.CommandPanelTemplate = element.GetAttribute("commandPanelTemplate");
                foreach (string field in Split(element.GetAttribute("metaFields")))
                {
                    string[] pair = field.Split(':');
                    provider.MetaFields.Add(pair[0].Trim(), (MetaValueTypes)Enum.Parse(typeof(MetaValueTypes), pair[1].Trim()));
                }
                foreach (string right in Split(element.GetAttribute("deny")))
                {
                    provider.DeniedRights.Add((CrudRights)Enum.Parse(typeof(CrudRights), right.Trim()));
                }
                providers.Add(provider.Name, provider);
            }
            return providers;
        }

        private static string[] Split(string list)
        {
            return list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    internal class ContentItem : IContent
    {
        private Guid id;
        private string url;
        private string mimeType;
        private object content;
        private Dictionary<string, object> metaData = new Dictionary<string, object>();

        public ContentItem(Guid id, string url, string mimeType)
        {
            this.id = id;
            this.url = url;
            this.mimeType = mimeType;
        }

        public Guid ID
        {
            get { return this.id; }
        }

        public string Url
        {
            get { return this.url; }
        }

        public string MimeType
        {
            get { return this.mimeType; }
        }

        public object Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        public object GetMetaData(string key)
        {
            object value;
            this.metaData.TryGetValue(key, out value);
            return value;
        }

        public void SetMetaData(string key, object value)
        {
            this.metaData[key] = value;
        }

        public ContentItem Copy()
        {
            ContentItem copy = new ContentItem(this.id, this.url, this.mimeType);
            copy.content = this.content is byte[] ? ((byte[])this.content).Clone() : this.content;
            copy.metaData = new Dictionary<string, object>(this.metaData);
            return copy;
        }
    }

    /// <summary>
    /// Works on the items of one provider. A get hands out a copy, so only SaveContent changes
    /// what is stored.
    /// </summary>
    public class ContentManager
    {
        private static Dictionary<string, List<ContentItem>> store = new Dictionary<string, List<ContentItem>>();
        private string providerName;

        public ContentManager()
            : this(null)
        {
        }

        /// <summary>
        /// An empty provider name means the default provider.
        /// </summary>
        public ContentManager(string providerName)
        {
            this.providerName = string.IsNullOrEmpty(providerName) ? this.DefaultProvider : providerName;
        }

        /// <summary>
        /// The first provider of the host's configuration.
        /// </summary>
        public virtual string DefaultProvider
        {
            get
            {
                foreach (string name in Providers.Keys)
                {
                    return name;
                }
                return null;
            }
        }

        public string ProviderName
        {
            get { return this.providerName; }
        }

        public static IDictionary<string, ContentProvider> Providers
        {
            get { return (IDictionary<string, ContentProvider>)ConfigurationManager.GetSection("telerik/cms"); }
        }

        public IContent CreateContent(string mimeType)
        {
            Guid id = Guid.NewGuid();
            return new ContentItem(id, "~/" + this.providerName + "/" + id, mimeType);
        }

        public IContent GetStagedContent(Guid id)
        {
            lock (store)
            {
                ContentItem item = this.Items().Find(delegate(ContentItem i) { return i.ID == id; });
                return item == null ? null : item.Copy();
            }
        }

        /// <summary>
        /// Copies of the provider's items that match every filter, in the order they were made.
        /// </summary>
        public IList<IContent> GetContent(IMetaSearchInfo[] filter)
        {
            List<IContent> items = new List<IContent>();
            lock (store)
            {
                foreach (ContentItem item in this.Items())
                {
                    if (Array.TrueForAll(filter, delegate(IMetaSearchInfo info) { return info.Matches(item); }))
                    {
                        items.Add(item.Copy());
                    }
                }
            }
            return items;
        }

        public void SaveContent(IContent content)
        {
            lock (store)
            {
                List<ContentItem> items = this.Items();
                int index = items.FindIndex(delegate(ContentItem i) { return i.ID == content.ID; });
                ContentItem copy = ((ContentItem)content).Copy();
                if (index < 0)
                {
                    items.Add(copy);
                }
                else
                {
                    items[index] = copy;
                }
            }
        }

        internal void DeleteContent(Guid id)
        {
            lock (store)
            {
                this.Items().RemoveAll(delegate(ContentItem i) { return i.ID == id; });
            }
        }

        private List<ContentItem> Items()
        {
            List<ContentItem> items;
            if (!store.TryGetValue(this.providerName, out items))
            {
                items = new List<ContentItem>();
                store.Add(this.providerName, items);
            }
            return items;
        }
    }
}
