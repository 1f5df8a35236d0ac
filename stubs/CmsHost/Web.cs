// Stand-in for the CMS host: module registration and the upload control.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;

namespace Telerik.Web
{
    public interface IToolboxItem
    {
        string DisplayName { get; }
        string Description { get; }
        Type ControlType { get; }
    }

    /// <summary>
    /// A control the host offers in its toolbox; the host makes it from ControlType.
    /// </summary>
    public class ToolboxItem : IToolboxItem
    {
        private Type controlType;
        private string displayName;
        private string description;

        public ToolboxItem(Type controlType)
        {
            this.controlType = controlType;
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public Type ControlType
        {
            get { return this.controlType; }
        }
    }

    /// <summary>
    /// A module as the host loads it: its names, its toolbox and its admin panel.
    /// </summary>
    public abstract class WebModule
    {
        public abstract string Name { get; }
        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract IList<IToolboxItem> Controls { get; }
        public abstract Control CreateControlPanel(TemplateControl parent);
    }
}

namespace Telerik.Web.UI
{
    public class UploadedFile
    {
        private string fileName;
        private string contentType;
        private Stream inputStream;

        public UploadedFile(string fileName, string contentType, Stream inputStream)
        {
            this.fileName = fileName;
            this.contentType = contentType;
            this.inputStream = inputStream;
        }

        public Stream InputStream
        {
            get { return this.inputStream; }
        }

        public string ContentType
        {
            get { return this.contentType; }
        }

        public int ContentLength
        {
            get { return (int)this.inputStream.Length; }
        }

        public string GetExtension()
        {
            return Path.GetExtension(this.fileName);
        }
    }

    /// <summary>
    /// A file input that takes several files and makes its form post multipart.
    /// </summary>
    public class RadUpload : Control
    {
        /// <summary>
        /// The non-empty files posted under this control's name.
        /// </summary>
        public IList<UploadedFile> UploadedFiles
        {
            get
            {
                List<UploadedFile> files = new List<UploadedFile>();
                HttpFileCollection posted = this.Page.Request.Files;
                for (int i = 0; i < posted.Count; i++)
                {
                    if (posted.AllKeys[i] == this.UniqueID && posted[i].ContentLength > 0)
                    {
                        files.Add(new UploadedFile(posted[i].FileName, posted[i].ContentType, posted[i].InputStream));
                    }
                }
                return files;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.Page.Form.Enctype = "multipart/form-data";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<input type=\"file\" multiple=\"multiple\" id=\"{0}\" name=\"{1}\" />", this.ClientID, this.UniqueID);
        }
    }
}
