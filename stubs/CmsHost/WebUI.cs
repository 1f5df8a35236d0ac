// Stand-in for the CMS host: templates loaded from .ascx files and the containers and command
// panels of its views.
using System;
using System.Web;
using System.Web.UI;
using Telerik.Cms.Engine.WebControls.Admin;

namespace Telerik.Framework.Web
{
    public static class ControlUtils
    {
        /// <summary>
        /// The .ascx at that app-relative path as a template, or a new T when the path is empty.
        /// </summary>
        public static ITemplate GetTemplate<T>(string path) where T : ITemplate, new()
        {
            if (string.IsNullOrEmpty(path))
            {
                return new T();
            }
            return new FileTemplate(path);
        }
    }

    /// <summary>
    /// Puts the controls of an .ascx straight into the container, so the container finds them by
    /// their IDs.
    /// </summary>
    internal class FileTemplate : ITemplate
    {
        private string path;

        public FileTemplate(string path)
        {
            this.path = path;
        }

        public void InstantiateIn(Control container)
        {
            Control control = ((Page)HttpContext.Current.Handler).LoadControl(this.path);
            while (control.Controls.Count > 0)
            {
                container.Controls.Add(control.Controls[0]);
            }
        }
    }
}

namespace Telerik.Cms.Web.UI
{
    public enum MessageMode
    {
        Success
    }

    /// <summary>
    /// Holds the controls of a template and finds them by ID.
    /// </summary>
    public class GenericContainer<TOwner> : Control, INamingContainer where TOwner : Control
    {
        private TOwner owner;

        public GenericContainer(TOwner owner)
        {
            this.owner = owner;
        }

        public TOwner Owner
        {
            get { return this.owner; }
        }

        public T FindRequiredControl<T>(string id) where T : class
        {
            return this.FindControl(typeof(T), id, true) as T;
        }

        public T FindOptionalControl<T>(string id) where T : class
        {
            return this.FindControl(typeof(T), id, false) as T;
        }

        /// <summary>
        /// The control with that ID when it is of that type; else null, or, when it is required,
        /// an exception naming the ID.
        /// </summary>
        public Control FindControl(Type type, string id, bool required)
        {
            Control control = this.FindControl(id);
            if (control != null && type.IsInstanceOfType(control))
            {
                return control;
            }
            if (required)
            {
                throw new InvalidOperationException(string.Format("The template must hold a {0} with the ID \"{1}\".", type.Name, id));
            }
            return null;
        }
    }

    /// <summary>
    /// The command area of an admin panel.
    /// </summary>
    public abstract class CommandPanelBase : Control, INamingContainer
    {
        private ControlPanel controlPanel;

        protected CommandPanelBase(ControlPanel controlPanel)
        {
            this.controlPanel = controlPanel;
        }

        public ControlPanel ControlPanel
        {
            get { return this.controlPanel; }
        }

        /// <summary>
        /// Builds the panel's controls anew: at once while it is on a page, else when it is
        /// next added to one.
        /// </summary>
        public virtual void Refresh()
        {
            this.ChildControlsCreated = false;
            if (this.Page != null)
            {
                this.EnsureChildControls();
            }
        }
    }
}
