// Stand-in for the CMS host: its admin panel for the items of one content provider. Its views
// are loaded from the templates in the folder of the provider's command panel template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Web;

namespace Telerik.Cms.Engine.WebControls.Admin
{
    public class ControlPanel : Control, INamingContainer
    {
        #region Fields

        protected CommandPanelBase[] commandPnls = new CommandPanelBase[0];
        protected ContentManager manager;
        protected Guid itemId;
        private EditorContainer editCnt;
        private string message;

        #endregion

        public enum Modes
        {
            ContentView,
            CategoriesView,
            TagsView,
            PermissionsView,
            EditView,
            PreviewView
        }

        #region Properties

        public string ProviderName
        {
            get { return (string)this.ViewState["ProviderName"]; }
            set { this.ViewState["ProviderName"] = value; }
        }

        /// <summary>
        /// Setting it builds the view anew.
        /// </summary>
        public Modes Mode
        {
            get
            {
                object mode = this.ViewState["Mode"];
                return mode == null ? Modes.ContentView : (Modes)mode;
            }
            set
            {
                this.ViewState["Mode"] = value;
                this.ChildControlsCreated = false;
            }
        }

        public CommandPanelBase[] CommandPanels
        {
            get { return this.commandPnls; }
        }

        public EditorContainer EditCnt
        {
            get { return this.editCnt; }
            protected set { this.editCnt = value; }
        }

        private ContentProvider Provider
        {
            get { return ContentManager.Providers[this.manager.ProviderName]; }
        }

        #endregion

        #region State

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            if (this.ViewState["ItemId"] != null)
            {
                this.itemId = (Guid)this.ViewState["ItemId"];
            }
        }

        protected override object SaveViewState()
        {
            this.ViewState["ItemId"] = this.itemId;
            return base.SaveViewState();
        }

        #endregion

        #region Views

        /// <summary>
        /// The command panels come first, as they set ProviderName; then the view of the mode.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            foreach (CommandPanelBase panel in this.commandPnls)
            {
                this.Controls.Add(panel);
                panel.Refresh();
            }
            this.manager = this.InitializeManager(this.ProviderName);
            string folder = VirtualPathUtility.GetDirectory(this.Provider.CommandPanelTemplate);

            switch (this.Mode)
            {
                case Modes.ContentView:
                    GenericContainer<ControlPanel> list = new GenericContainer<ControlPanel>(this);
                    this.Controls.Add(list);
                    new FileTemplate(folder + "ControlPanelList.ascx").InstantiateIn(list);
                    GridView grid = list.FindRequiredControl<GridView>("itemsGrid");
                    grid.RowDataBound += this.Grid_RowDataBound;
                    grid.RowCommand += this.Grid_RowCommand;
                    grid.DataSource = this.AllItems();
                    grid.DataBind();
                    list.FindRequiredControl<IButtonControl>("createButton").Command += this.button_Command;
                    break;

                case Modes.EditView:
                    this.InitializeEditContainer();
                    this.Controls.Add(this.EditCnt);
                    new FileTemplate(folder + "ControlPanelEdit.ascx").InstantiateIn(this.EditCnt);
                    this.CreateEditView();
                    if (this.message != null)
                    {
                        this.EditCnt.ShowMessage(this.message, MessageMode.Success);
                    }
                    break;

                case Modes.PreviewView:
                    IContent content = this.manager.GetStagedContent(this.itemId);
                    StringBuilder html = new StringBuilder("<dl class=\"preview\">");
                    foreach (string field in this.Provider.MetaFields.Keys)
                    {
                        html.AppendFormat("<dt>{0}</dt><dd>{1}</dd>", field, HttpUtility.HtmlEncode(Convert.ToString(content.GetMetaData(field))));
                    }
                    this.Controls.Add(new LiteralControl(html.Append("</dl>").ToString()));
                    break;

                // CategoriesView, TagsView and PermissionsView get no view of their own in this
                // stub, only a paragraph holding the mode's name, unlike the host's panel, which
                // shows the provider's categories, tags or permissions there.
                default:
                    this.Controls.Add(new LiteralControl("<p class=\"view\">" + this.Mode + "</p>"));
                    break;
            }
        }

        /// <summary>
        /// The provider's items, read again each time the grid binds.
        /// </summary>
        private IEnumerable AllItems()
        {
            foreach (IContent content in this.manager.GetContent(new IMetaSearchInfo[0]))
            {
                yield return content;
            }
        }

        protected virtual ContentManager InitializeManager(string providerName)
        {
            return new ContentManager(providerName);
        }

        protected virtual void InitializeEditContainer()
        {
            this.EditCnt = new EditorContainer(this);
        }

        /// <summary>
        /// Binds the metadata rows of the edited item, or empty ones for a new item, and wires
        /// the save and cancel buttons.
        /// </summary>
        protected virtual void CreateEditView()
        {
            IContent content = this.itemId == Guid.Empty ? null : this.manager.GetStagedContent(this.itemId);
            List<KeyValuePair<object, object>> rows = new List<KeyValuePair<object, object>>();
            foreach (string field in this.Provider.MetaFields.Keys)
            {
                rows.Add(new KeyValuePair<object, object>(field, content == null ? null : content.GetMetaData(field)));
            }
            Repeater metaFields = this.EditCnt.FindRequiredControl<Repeater>("metaFields");
            metaFields.ItemDataBound += this.ItemMetaData_ItemDataBound;
            metaFields.DataSource = rows;
            metaFields.DataBind();
            this.EditCnt.FindRequiredControl<IButtonControl>("saveButton").Command += this.button_Command;
            this.EditCnt.FindRequiredControl<IButtonControl>("cancelButton").Command += this.button_Command;
        }

        #endregion

        #region Events

        protected virtual void ItemMetaData_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
        }

        protected virtual void Grid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected virtual void Grid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "EditItem")
            {
                this.itemId = new Guid((string)e.CommandArgument);
                this.Mode = Modes.EditView;
            }
        }

        /// <summary>
        /// CreateContent opens an empty edit view, Cancel goes back to the list, and SaveContent
        /// writes the visible metadata rows, converted to the fields' types, to the item, which it
        /// creates when there is none.
        /// </summary>
        protected virtual void button_Command(object sender, CommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "CreateContent":
                    this.itemId = Guid.Empty;
                    this.Mode = Modes.EditView;
                    break;

                case "Cancel":
                    this.Mode = Modes.ContentView;
                    break;

                case "SaveContent":
                    IContent content = this.itemId == Guid.Empty ? null : this.manager.GetStagedContent(this.itemId);
                    if (content == null)
                    {
                        content = this.manager.CreateContent("text/html");
                        this.itemId = content.ID;
                    }
                    IDictionary<string, MetaValueTypes> fields = this.Provider.MetaFields;
                    foreach (RepeaterItem row in this.EditCnt.FindRequiredControl<Repeater>("metaFields").Items)
                    {
                        if (row.Visible)
                        {
                            string field = ((ITextControl)row.FindControl("key")).Text;
                            string text = ((ITextControl)row.FindControl("value")).Text;
                            content.SetMetaData(field, ToValue(fields[field], text));
                        }
                    }
                    this.manager.SaveContent(content);
                    break;
            }
        }

        private static object ToValue(MetaValueTypes type, string text)
        {
            if (text.Length == 0)
            {
                return null;
            }
            switch (type)
            {
                case MetaValueTypes.Boolean:
                    return bool.Parse(text);
                case MetaValueTypes.Guid:
                    return new Guid(text);
                default:
                    return text;
            }
        }

        #endregion

        /// <summary>
        /// Holds the controls of the edit template.
        /// </summary>
        public class EditorContainer : GenericContainer<ControlPanel>
        {
            public EditorContainer(ControlPanel owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Shows the text in the template's "message" control, also after the panel is built
            /// anew in the same request.
            /// </summary>
            public void ShowMessage(string text, MessageMode mode)
            {
                this.Owner.message = text;
                ITextControl label = this.FindOptionalControl<ITextControl>("message");
                if (label != null)
                {
                    label.Text = text;
                }
            }
        }
    }
}
