/*
 * Runs the configuration section, ShowcasesManager and LibraryManager in process, against the
 * providers set in the test assembly's App.config. Png makes blank PNG images of a given size to
 * upload, and SizeOf decodes stored content back into an image to measure it. Managers are created
 * fresh inside each test, while the library store behind them is shared with the other tests.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Telerik.Cms.Engine;
using Telerik.Libraries;
using Telerik.Showcases;
using Telerik.Showcases.Configuration;
using Telerik.Web.UI;
using Xunit;

namespace Telerik.Showcases.Tests
{
    /// <summary>
    /// The configuration section and ShowcasesManager, in process, on the test assembly's
    /// App.config.
    /// </summary>
    public class ManagerTests
    {
        internal static MemoryStream Png(int width, int height)
        {
            MemoryStream stream = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                bitmap.Save(stream, ImageFormat.Png);
            }
            // Saving leaves the stream positioned at its end, so the position is reset to let
            // readers get the PNG from its first byte.
            stream.Position = 0;
            return stream;
        }

        private static Size SizeOf(Guid pictureId)
        {
            // Stored content is expected to be the raw image bytes, which are decoded only to read
            // the width and height.
            using (Image image = Image.FromStream(new MemoryStream((byte[])new LibraryManager().GetContent(pictureId).Content)))
            {
                return image.Size;
            }
        }

        [Fact]
        public void SectionReadsDefaultProviderAndEachProvider()
        {
            SectionHandler handler = ConfigHelper.Handler;
            Assert.Equal("Showcases", handler.DefaultContentProvider);
            // Exactly two providers are configured, and CopyTo keeps their configured order, so
            // providers[0] and providers[1] can be checked by position.
            Assert.Equal(2, handler.GenericContentProviders.Count);
            GenericContentElement[] providers = new GenericContentElement[2];
            handler.GenericContentProviders.CopyTo(providers, 0);
            Assert.Equal("Showcases", providers[0].ProviderName);
            Assert.Equal("Publication_Date", providers[0].PublicationDateField);
            Assert.Equal(UrlCacheMode.All, providers[0].UrlCacheMode);
            Assert.Equal("Showcases_Archive", providers[1].ProviderName);
            Assert.Equal("Archived_On", providers[1].PublicationDateField);
        }

        [Fact]
        public void UploadImageCreatesTheLibraryOnceAndStoresEachImage()
        {
            ShowcasesManager manager = new ShowcasesManager();
            Guid first = manager.UploadImage("Logo", new UploadedFile("logo.png", "image/png", Png(20, 10)), false);
            // The library is fetched between the two uploads, so the Assert.Same below shows the
            // second upload kept the same library object and did not make a new one.
            ILibrary library = new LibraryManager().GetLibrary("Showcases");
            Guid second = manager.UploadImage("Logo", new UploadedFile("shot.png", "image/png", Png(30, 10)), false);

            Assert.Equal("Image", library.TypeName);
            Assert.Same(library, new LibraryManager().GetLibrary("Showcases"));
            // Each upload gets its own ID, and each stored image keeps the size it was uploaded
            // with.
            Assert.NotEqual(first, second);
            Assert.Equal(new Size(20, 10), SizeOf(first));
            Assert.Equal(new Size(30, 10), SizeOf(second));
            // The first argument of UploadImage is expected to be stored as the image's
            // AlternativeText metadata.
            Assert.Equal("Logo", new LibraryManager().GetContent(second).GetMetaData("AlternativeText"));
        }

        [Fact]
        public void AutoResizeImageShrinksOnlyImagesWiderThan250()
        {
            ShowcasesManager manager = new ShowcasesManager();
            Guid wide = manager.UploadImage("Wide", new UploadedFile("wide.png", "image/png", Png(600, 400)), false);
            Guid narrow = manager.UploadImage("Narrow", new UploadedFile("narrow.png", "image/png", Png(200, 100)), false);

            // The 600x400 image is expected at 150x100, its height scaled by the same factor of
            // 0.25 as its width.
            ShowcasesManager.AutoResizeImage(150, wide, new LibraryManager());
            ShowcasesManager.AutoResizeImage(150, narrow, new LibraryManager());

            Assert.Equal(new Size(150, 100), SizeOf(wide));
            // The 200-wide image is expected to stay the same even though it is wider than the
            // target width of 150.
            Assert.Equal(new Size(200, 100), SizeOf(narrow));
        }

        [Fact]
        public void SecurityRootsHoldOneRootPerConfiguredProvider()
        {
            // One security root is expected per configured provider, with the keys in the same
            // order as the configuration.
            Assert.Equal(new string[] { "Showcases", "Showcases_Archive" }, new System.Collections.Generic.List<string>(ShowcasesManager.SecurityRoots.Keys).ToArray());
        }

        [Fact]
        public void ContentWorksOnTheManagersProvider()
        {
            // This manager is bound to the archive provider, so the item it creates and saves
            // lives only there; the default manager cannot find it.
            ShowcasesManager archive = new ShowcasesManager("Showcases_Archive");
            IContent item = archive.Content.CreateContent("text/html");
            archive.Content.SaveContent(item);

            Assert.Equal("Showcases_Archive", archive.Content.ProviderName);
            Assert.NotNull(archive.GetStagedContent(item.ID));
            Assert.Null(new ShowcasesManager().GetStagedContent(item.ID));
        }
    }
}
