// Stand-in for the CMS host: its public view of the items of one content provider, as a list or
// as one item in detail.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Framework.Web;

namespace Telerik.Cms.Engine.WebControls
{
    public abstract class ContentView : Control, INamingContainer
    {
        protected Guid itemId;
        private ContentManager manager;

        public enum BehaviorModes
        {
            List,
            Item
        }

        #region Properties

        public string ProviderName
        {
            get { return (string)this.ViewState["ProviderName"]; }
            set { this.ViewState["ProviderName"] = value; }
        }

        public BehaviorModes BehaviorMode
        {
            get
            {
                object mode = this.ViewState["BehaviorMode"];
                return mode == null ? BehaviorModes.List : (BehaviorModes)mode;
            }
            set { this.ViewState["BehaviorMode"] = value; }
        }

        public abstract string ItemListTemplatePath { get; set; }

        public abstract string SingleItemTemplatePath { get; set; }

        #endregion

        protected abstract IMetaSearchInfo[] CreateFilter();

        protected abstract string GetDefaultContentProvider();

        protected abstract ContentManager CreateManger(string providerName);

        /// <summary>
        /// The item named by "ItemID" in the query string is shown in detail, in either mode; with
        /// none, List mode lists the items that match the filter and Item mode shows nothing.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            this.manager = this.CreateManger(string.IsNullOrEmpty(this.ProviderName) ? this.GetDefaultContentProvider() : this.ProviderName);
            string id = this.Page.Request.QueryString["ItemID"];
            this.itemId = string.IsNullOrEmpty(id) ? Guid.Empty : new Guid(id);

            if (this.itemId != Guid.Empty)
            {
                new FileTemplate(this.SingleItemTemplatePath).InstantiateIn(this);
                this.SetItemMetadata(this, this.manager.GetStagedContent(this.itemId));
                return;
            }
            if (this.BehaviorMode == BehaviorModes.Item)
            {
                return;
            }

            new FileTemplate(this.ItemListTemplatePath).InstantiateIn(this);
            Repeater list = (Repeater)this.FindControl("itemsList");
            list.ItemDataBound += this.List_ItemDataBound;
            list.DataSource = this.manager.GetContent(this.CreateFilter());
            list.DataBind();
        }

        private void List_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                this.SetItemMetadata(e.Item, (IContent)e.Item.DataItem);
            }
        }

        /// <summary>
        /// A text control whose ID is a meta field's name shows that field; "itemLink" links to the
        /// item's detail.
        /// </summary>
        protected virtual void SetItemMetadata(Control itemContainer, IContent contentItem)
        {
            foreach (string field in ContentManager.Providers[this.manager.ProviderName].MetaFields.Keys)
            {
                ITextControl text = itemContainer.FindControl(field) as ITextControl;
                if (text != null)
                {
                    text.Text = Convert.ToString(contentItem.GetMetaData(field));
                }
            }
            HyperLink link = itemContainer.FindControl("itemLink") as HyperLink;
            if (link != null)
            {
                link.NavigateUrl = "?ItemID=" + contentItem.ID;
            }
        }
    }
}
