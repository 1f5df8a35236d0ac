/*
 * Ties each showcase content provider to its configuration element and handles the images stored
 * for showcases. A static constructor copies every element of the configuration section into a
 * shared dictionary keyed by provider name. Each instance then picks its own element by its
 * provider name, which must therefore be configured. Images are kept in one library named
 * "Showcases", created on first upload, and are read, resized and written back through a
 * LibraryManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.Cms.Engine;
using Telerik.Cms.Engine.Security;
using Telerik.Libraries;
using Telerik.Security;
using Telerik.Security.Permissions;
using Telerik.Showcases.Configuration;
using Telerik.Web.UI;
using System.Drawing;

namespace Telerik.Showcases
{
    public class ShowcasesManager : ContentManager
    {
        #region Private fields

        private LibraryManager libManager;
        private static Dictionary<string, ISecured> securityRoots;

        #endregion

        #region Public Members

        #region Properties

        /// <summary>
        /// Created on first access and reused by this instance for all image work.
        /// </summary>
        internal LibraryManager LManager
        {
            get
            {
                if (this.libManager == null)
                {
                    this.libManager = new LibraryManager();
                }
                return this.libManager;
            }
        }

        /// <summary>
        /// Lazily built on the provider named in this instance's configuration element.
        /// </summary>
        public ContentManager Content
        {
            get
            {
                if (this.contentManager == null)
                {
                    this.contentManager = new ContentManager(this.settingsElement.ProviderName);
                }
                return this.contentManager;
            }
        }

        /// <summary>
        /// Holds one GlobalPermissions root per configured provider, keyed by provider name; the
        /// admin command panel looks providers up here to check View rights.
        /// </summary>
        public static Dictionary<string, ISecured> SecurityRoots
        {
            get
            {
                if (securityRoots == null)
                {
                    // Filled before it is published, so a concurrent first reader never sees it
                    // half built.
                    Dictionary<string, ISecured> roots = new Dictionary<string, ISecured>(ContentManager.Providers.Count);
                    foreach (string providerName in contentSettings.Keys)
                    {
                        roots.Add(providerName, new GlobalPermissions(providerName));
                    }
                    securityRoots = roots;
                }
                return securityRoots;
            }
        }
        #endregion



        #endregion
        
        
        #region Constructors

        /// <summary>
        /// Keeps the settings of every provider configured in the "telerik/showcases" section.
        /// </summary>
        static ShowcasesManager()
        {
            foreach (GenericContentElement element in ConfigHelper.Handler.GenericContentProviders)
            {
                // Dictionary.Add throws on a repeated provider name, which would make type
                // initialization fail.
                contentSettings.Add(element.ProviderName, element);
            }
        }

        public ShowcasesManager()
            : base()
        {
            // Throws KeyNotFoundException when the provider this manager ends up on has no element
            // in the section.
            this.settingsElement = contentSettings[this.ProviderName];
        }

        public ShowcasesManager(string providerName)
            : base(providerName)
        {
            this.settingsElement = contentSettings[this.ProviderName];
        }

        #endregion

        public override string DefaultProvider
        {
            get
            {
                return ConfigHelper.Handler.DefaultContentProvider;
            }
        }

        /// <summary>
        /// Same value as DefaultProvider, for callers that have no manager instance.
        /// </summary>
        public static string DefaultContentProvider
        {
            get 
            {
                return ConfigHelper.Handler.DefaultContentProvider; 
            }
        }

        private ILibrary EnsureLibraryForModule()
        {
            // Every showcase image goes to this one library; it is created as an image library and
            // saved the first time it is missing.
            ILibrary library = this.LManager.GetLibrary("Showcases");
            if (library == null)
            {
                library = this.LManager.CreateLibrary();
                library.Name = "Showcases";
                library.TypeName = "Image";
                this.LManager.SaveLibrary(library);
            }
            return library;
        }


        public Guid UploadImage(string imageName, UploadedFile file, bool overwrite)
        {
            // The buffer is sized from the stream length and filled one byte at a time until
            // ReadByte returns -1 at end of stream.
            byte[] bytes = new byte[file.InputStream.Length];

            long index = 0;

            int currentByte = file.InputStream.ReadByte();

            while (currentByte != -1)
            {
                bytes[index++] = (byte)currentByte;

                currentByte = file.InputStream.ReadByte();
            }

            ILibrary library = EnsureLibraryForModule();
            // Returns the ID of the new library item, which callers store in the showcase's
            // metadata.
            return this.LManager.UploadFile(bytes, imageName, file.GetExtension(), file.ContentType, file.ContentLength, library, overwrite).ID;
        }

        public static void AutoResizeImage(int width, Guid pictureId, LibraryManager libraryManager)
        {
            IContent content = libraryManager.GetContent(pictureId);
            Image img = Image.FromStream(new MemoryStream((byte[])content.Content));

            // Height keeps the aspect ratio: width 150 on a 600x400 image gives 150*400/600 = 100.
            int height = width * img.Height / img.Width;

            // Only images wider than 250 pixels are scaled; narrower ones are written back at
            // their original size, re-encoded in the stored MIME type.
            if (img.Width > 250)
            {
                Image original = img;
                img = ImagesHelper.GenerateThumbnail(width, height, img, true, true);
                original.Dispose();
            }

            MemoryStream stream = new MemoryStream();
            ImagesHelper.SaveImageToStream(img, stream, content.MimeType);
            img.Dispose();

            // The new bytes replace the item's content in place, so the same ID now points to the
            // resized image.
            content.Content = stream.ToArray();
            libraryManager.SaveContent(content);
        }

        #region Private Members

        /// <summary>
        /// Shared by all instances and filled by the static constructor; keyed by provider name.
        /// </summary>
        private static readonly IDictionary<string, GenericContentElement> contentSettings = new Dictionary<string, GenericContentElement>();
        private readonly GenericContentElement settingsElement;
        private ContentManager contentManager;

        #endregion
    }
}
