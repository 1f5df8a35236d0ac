// Stand-in for the CMS host: image libraries, kept in memory beside the content items.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using Telerik.Cms.Engine;

namespace Telerik.Libraries
{
    public interface ILibrary
    {
        string Name { get; set; }
        string TypeName { get; set; }
    }

    internal class Library : ILibrary
    {
        private string name;
        private string typeName;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string TypeName
        {
            get { return this.typeName; }
            set { this.typeName = value; }
        }
    }

    /// <summary>
    /// The extensions that, appended to an item's Url, give its file and its thumbnail.
    /// </summary>
    public class LibraryProvider
    {
        public string ContentExtension
        {
            get { return ".img"; }
        }

        public string ThumbnailExtension
        {
            get { return ".tmb.img"; }
        }
    }

    /// <summary>
    /// Libraries and their files. The files are content items of the store "Libraries".
    /// </summary>
    public class LibraryManager
    {
        private static List<ILibrary> libraries = new List<ILibrary>();
        private static LibraryProvider provider = new LibraryProvider();
        private ContentManager files = new ContentManager("Libraries");

        public LibraryProvider Provider
        {
            get { return provider; }
        }

        /// <summary>
        /// The saved library of that name, or null.
        /// </summary>
        public ILibrary GetLibrary(string name)
        {
            lock (libraries)
            {
                return libraries.Find(delegate(ILibrary library) { return library.Name == name; });
            }
        }

        public ILibrary CreateLibrary()
        {
            return new Library();
        }

        public void SaveLibrary(ILibrary library)
        {
            lock (libraries)
            {
                if (!libraries.Contains(library))
                {
                    libraries.Add(library);
                }
            }
        }

        /// <summary>
        /// Stores the file in the library under its name, which is also its alternative text.
        /// With overwrite, a file of the same name in that library is replaced and keeps its ID.
        /// </summary>
        public IContent UploadFile(byte[] bytes, string name, string extension, string mimeType, int size, ILibrary library, bool overwrite)
        {
            IContent content = null;
            if (overwrite)
            {
                IList<IContent> same = this.files.GetContent(new IMetaSearchInfo[] {
                    new MetaSearchInfo(MetaValueTypes.ShortText, "Name", name, SearchCondition.Equal, JoinType.And),
                    new MetaSearchInfo(MetaValueTypes.ShortText, "Library", library.Name, SearchCondition.Equal, JoinType.And) });
                if (same.Count > 0)
                {
                    content = same[0];
                }
            }
            if (content == null)
            {
                content = this.files.CreateContent(mimeType);
            }
            content.Content = bytes;
            content.SetMetaData("Name", name);
            content.SetMetaData("AlternativeText", name);
            content.SetMetaData("Extension", extension);
            content.SetMetaData("Size", size);
            content.SetMetaData("Library", library.Name);
            this.files.SaveContent(content);
            return content;
        }

        /// <summary>
        /// A copy of the file, or null when there is none.
        /// </summary>
        public IContent GetContent(Guid id)
        {
            return this.files.GetStagedContent(id);
        }

        public void SaveContent(IContent content)
        {
            this.files.SaveContent(content);
        }

        public void DeleteContent(Guid id)
        {
            this.files.DeleteContent(id);
        }
    }

    public static class ImagesHelper
    {
        /// <summary>
        /// The image scaled to width x height, or, keeping its aspect ratio, to the largest size
        /// that fits in them.
        /// </summary>
        public static Image GenerateThumbnail(int width, int height, Image image, bool keepAspectRatio, bool highQuality)
        {
            if (keepAspectRatio)
            {
                double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
                width = (int)Math.Round(image.Width * scale);
                height = (int)Math.Round(image.Height * scale);
            }
            Bitmap thumbnail = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(thumbnail))
            {
                if (highQuality)
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return thumbnail;
        }

        /// <summary>
        /// Encodes the image in the format its MIME type names; PNG when no encoder has that type.
        /// </summary>
        public static void SaveImageToStream(Image image, Stream stream, string mimeType)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.MimeType == mimeType)
                {
                    image.Save(stream, codec, null);
                    return;
                }
            }
            image.Save(stream, ImageFormat.Png);
        }
    }

    /// <summary>
    /// Serves a library image at its Url plus the content extension, and a copy scaled to fit
    /// 100 x 100 at its Url plus the thumbnail extension.
    /// </summary>
    public class ImageHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            LibraryManager manager = new LibraryManager();
            string name = VirtualPathUtility.GetFileName(context.Request.Path);
            IContent image = manager.GetContent(new Guid(name.Substring(0, 36)));
            if (image == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] bytes = (byte[])image.Content;
            if (name.EndsWith(manager.Provider.ThumbnailExtension))
            {
                using (Image original = Image.FromStream(new MemoryStream(bytes)))
                {
                    MemoryStream stream = new MemoryStream();
                    ImagesHelper.SaveImageToStream(ImagesHelper.GenerateThumbnail(100, 100, original, true, true), stream, image.MimeType);
                    bytes = stream.ToArray();
                }
            }
            context.Response.ContentType = image.MimeType;
            context.Response.BinaryWrite(bytes);
        }
    }
}
