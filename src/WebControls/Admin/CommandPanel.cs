/*
 * Builds the admin command bar for showcases: it settles which content provider the owning
 * ControlPanel works on, lists the providers the current user may view, and wires four buttons
 * that switch the panel between content, categories, tags and permissions views. The provider name
 * comes from the "provider" query string on first load, is kept in control state across postbacks,
 * and otherwise falls back to configuration. CreateChildControls instantiates a template into a
 * private Container that finds the buttons, list and panel by ID. Button_Command maps each
 * button's command name to a ControlPanel mode.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Engine;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Web;
using Telerik.Security.Permissions;
using Telerik.Showcases.Configuration;
using Telerik.Web;
using System.Security.Policy;
using Telerik.Cms.Engine.Security;

namespace Telerik.Showcases.WebControls.Admin
{
    public class CommandPanel : CommandPanelBase
    {

        public CommandPanel(ControlPanel controlPanel)
            : base(controlPanel)
        {
        }



        /// <summary>
        /// Stored in view state; an unset or empty value reads as an empty string, which makes
        /// CreateChildControls use the provider's own CommandPanelTemplate.
        /// </summary>
        public string ItemTemplatePath
        {
            get
            {
                string path = (string)this.ViewState["ItemTemplatePath"];
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                this.ViewState["ItemTemplatePath"] = value;
            }
        }

        public ITemplate ItemTemplate
        {
            get
            {
                return this.itemTemplate;
            }
            set
            {
                this.itemTemplate = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (base.Page != null)
            {
                // Registering for control state is what makes SaveControlState and
                // LoadControlState run, so the chosen provider survives postbacks even with view
                // state disabled.
                base.Page.RegisterRequiresControlState(this);
            }
        }

        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // The array layout must match SaveControlState: slot 0 holds the base state, slot
                // 1 the provider name.
                object[] state = (object[])savedState;
                base.LoadControlState(state[0]);
                this.providerName = (string)state[1];
            }
        }

        protected override object SaveControlState()
        {
            object[] state = new object[2];
            state[0] = base.SaveControlState();
            state[1] = this.providerName;
            return state;
        }

        protected override void CreateChildControls()
        {
            // Clearing first keeps a repeated call from adding a second container.
            this.Controls.Clear();

            // The query string is honoured only on the first request; on a postback the value
            // restored from control state wins.
            if (!this.Page.IsPostBack && !string.IsNullOrEmpty(this.Page.Request.QueryString["provider"]))
            {
                providerName = this.Page.Request.QueryString["provider"];
            }

            if (string.IsNullOrEmpty(providerName))
            {
                providerName = ShowcasesManager.DefaultContentProvider;
            }
            
            string[] providers = null;
            int providerCount = ConfigHelper.Handler.GenericContentProviders.Count;

            // With a single configured provider no list is built, so the provider list stays empty
            // and is hidden below.
            if (providerCount > 1)
            {
                int count = 0;
                providers = new string[providerCount];
                foreach (GenericContentElement provider in ConfigHelper.Handler.GenericContentProviders)
                {
                    // Each provider's security root comes from ShowcasesManager.SecurityRoots,
                    // which is built from the same configuration entries, and only providers the
                    // user may View are listed.
                    GlobalPermission permission = new GlobalPermission((GlobalPermissions)ShowcasesManager.SecurityRoots[provider.ProviderName], CrudRights.View);
                    if (permission.CheckDemand())
                    {
                        // Here providerName is still empty only if the configured default is
                        // empty; the first viewable provider is then chosen.
                        if (string.IsNullOrEmpty(providerName))
                        {
                            providerName = provider.ProviderName;
                        }
                        // Slots for providers the user cannot view stay null; for example, three
                        // configured providers with View rights on two gives ["A", "B", null].
                        // Those nulls are skipped when the list is filled.
                        providers[count++] = provider.ProviderName;
                    }
                }
            }

            // With no provider found nothing is rendered: the panel gets no child controls.
            if (string.IsNullOrEmpty(providerName))
            {
                return;
            }

            // The owning ControlPanel is pointed at the chosen provider before the template is
            // built.
            base.ControlPanel.ProviderName = providerName;
            container = new Container(this);
            // An explicit ItemTemplatePath overrides the template path configured on the provider.
            this.itemTemplate = ControlUtils.GetTemplate<DefaultTemplate>(string.IsNullOrEmpty(this.ItemTemplatePath) ? ContentManager.Providers[providerName].CommandPanelTemplate : this.ItemTemplatePath);
            this.itemTemplate.InstantiateIn(container);

            ListControl providersList = container.ProvidersList;

            if (providers != null)
            {
                foreach (string item in providers)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // Underscores show as spaces while the value keeps the real name:
                        // "My_Provider" is shown as "My Provider".
                        ListItem li = new ListItem(item.Replace('_', ' '), item);
                        if (item == providerName)
                        {
                            li.Selected = true;
                        }

                        providersList.Items.Add(li);
                    }
                }
            }

            // if only one provider is found, all related controls are hidden from the UI.
            providersList.Visible = providersList.Items.Count > 1;

            // When present, the surrounding panel follows the list's visibility.
            if (container.ProvidersPanel != null)
            {
                container.ProvidersPanel.Visible = providersList.Visible;
            }


            // These command names must match the cases in Button_Command; a name with no case
            // changes nothing.
            container.ShowcaseViewButton.CommandName = "Showcases";
            container.ShowcaseViewButton.Command += this.Button_Command;
            // Marks the content view as selected when the button is a LinkButton; other button
            // types get no class.
            if (container.ShowcaseViewButton is LinkButton)
            {
                ((LinkButton)container.ShowcaseViewButton).CssClass = "sel";
            }

            container.CategoriesViewButton.CommandName = "Categories";
            container.CategoriesViewButton.Command += this.Button_Command;

            container.TagsViewButton.CommandName = "Tags";
            container.TagsViewButton.Command += this.Button_Command;

            container.PermissionsViewButton.CommandName = "Permissions";
            container.PermissionsViewButton.Command += this.Button_Command;

            this.Controls.Add(container);

        }
   

        /// <summary>
        /// Switches the owning ControlPanel's mode according to the clicked button's command name.
        /// </summary>
        private void Button_Command(object sender, CommandEventArgs e)
        {
            ControlPanel panel = (ControlPanel)base.ControlPanel;

            switch (e.CommandName)
            {
                case "Showcases":
                    panel.Mode = Admin.ControlPanel.Modes.ContentView;
                    return;

                case "Categories":
                    panel.Mode = Admin.ControlPanel.Modes.CategoriesView;
                    return;

                case "Tags":
                    panel.Mode = Admin.ControlPanel.Modes.TagsView;
                    return;

                case "Permissions":
                    panel.Mode = Admin.ControlPanel.Modes.PermissionsView;
                    return;

            }

        }

        #region Nested Types

        /// <summary>
        /// Adds no controls when instantiated.
        /// </summary>
        private class DefaultTemplate : ITemplate
        {
            #region ITemplate Members

            public void InstantiateIn(Control container)
            { }
            #endregion
        }

        /// <summary>
        /// Wraps the instantiated template and finds its controls by ID on first use, caching each
        /// result in a field.
        /// </summary>
        private class Container : GenericContainer<CommandPanel>
        {
            public Container(CommandPanel owner)
                : base(owner)
            { }

            public IButtonControl ShowcaseViewButton
            {
                get
                {
                    if (this.showcaseViewButton == null)
                    {
                        // The control with this ID must implement IButtonControl, or the cast
                        // throws InvalidCastException.
                        showcaseViewButton = (IButtonControl)this.FindRequiredControl<Control>("showcaseViewButton");
                    }
                    return showcaseViewButton;
                }
            }

            public IButtonControl PermissionsViewButton
            {
                get
                {
                    if (this.permissionsViewButton == null)
                    {
                        permissionsViewButton = (IButtonControl)this.FindRequiredControl<Control>("permissionsViewButton");
                    }
                    return permissionsViewButton;
                }
            }

            public IButtonControl CategoriesViewButton
            {
                get
                {
                    if (this.categoriesViewButton == null)
                    {
                        categoriesViewButton = (IButtonControl)this.FindRequiredControl<Control>("categoriesViewButton");
                    }
                    return categoriesViewButton;
                }
            }

            public IButtonControl TagsViewButton
            {
                get
                {
                    if (this.tagsViewButton == null)
                    {
                        tagsViewButton = (IButtonControl)this.FindRequiredControl<Control>("tagsViewButton");
                    }
                    return tagsViewButton;
                }
            }

            public ListControl ProvidersList
            {
                get
                {
                    if (this.providersList == null)
                    {
                        this.providersList = this.FindRequiredControl<ListControl>("providersList");
                    }
                    return providersList;
                }
            }

            public Control ProvidersPanel
            {
                get
                {
                    if (this.providersPanel == null)
                    {
                        this.providersPanel = this.FindRequiredControl<Control>("providersPanel");
                    }
                    return this.providersPanel;
                }
            }
            #region private fields

            private ListControl providersList;
            private Control providersPanel;
            private IButtonControl showcaseViewButton;
            private IButtonControl permissionsViewButton;
            private IButtonControl categoriesViewButton;
            private IButtonControl tagsViewButton;


            #endregion

        }
        #endregion

        #region private fields

        private ITemplate itemTemplate;
        /// <summary>
        /// Persisted through control state, not view state.
        /// </summary>
        private string providerName;
        private Container container;

        #endregion

    }
   
}
