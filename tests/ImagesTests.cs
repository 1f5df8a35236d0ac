/*
 * Uploads a logo and screenshots through the file inputs of the admin edit form, then checks the
 * IDs the entry stores, the images the edit view shows and the size of the stored logo.
 * SaveWithImages is also used by PublicTests. Stored reads the preview list that the page shows
 * after a save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Showcases.Tests
{
    /// <summary>
    /// Logo and screenshots in the admin panel of the example site.
    /// </summary>
    public class ImagesTests
    {
        /// <summary>
        /// Saves a new entry with a 600x400 logo and two screenshots; leaves the preview view.
        /// </summary>
        internal static Site SaveWithImages(string title, string companySite)
        {
            Site site = new Site("Admin.aspx");
            site.PostBack("createButton");
            Dictionary<string, string> values = new Dictionary<string, string>();
            values.Add(site.Field("Title"), title);
            values.Add(site.Field("Company"), "Company of " + title);
            values.Add(site.Field("CompanySite"), companySite);
            values.Add(site.Field("ProjectUrl"), "http://project.example/");
            values.Add(site.Field("Visible"), "True");
            // The uploader names are read from the page because PostBack skips file inputs when it
            // copies the form.
            string logo = Regex.Match(site.Page, @"name=""([^""]*logoUploader)""").Groups[1].Value;
            string screenshots = Regex.Match(site.Page, @"name=""([^""]*screenshotsUploader)""").Groups[1].Value;
            // Both screenshots are posted under the same field name, so that uploader receives two
            // files; the logo is 600x400 and the screenshots 320x200 and 300x200.
            site.PostBack("saveButton", null, values,
                new KeyValuePair<string, byte[]>(logo, ManagerTests.Png(600, 400).ToArray()),
                new KeyValuePair<string, byte[]>(screenshots, ManagerTests.Png(320, 200).ToArray()),
                new KeyValuePair<string, byte[]>(screenshots, ManagerTests.Png(300, 200).ToArray()));
            return site;
        }

        private static void EditEntry(Site site, string title)
        {
            site.PostBack("showcaseViewButton");
            site.PostBack("editButton", title, null);
        }

        private static string Stored(Site site, string field)
        {
            // Reads the value after a field's name in the preview list; it yields "" when the
            // field is not shown.
            return Regex.Match(site.Page, "<dt>" + field + "</dt><dd>([^<]*)</dd>").Groups[1].Value;
        }

        [Fact]
        public void SaveStoresTheShrunkLogoAndTheScreenshotsAndEditShowsThem()
        {
            string title = "Images " + Guid.NewGuid();
            Site site = SaveWithImages(title, "");
            Assert.Contains("<dl class=\"preview\">", site.Page);
            // The Guid constructor throws unless the stored LogoID is a well-formed Guid.
            Guid logoId = new Guid(Stored(site, "LogoID"));
            // Empty entries are dropped, so a trailing ';' adds no count and exactly two IDs must
            // remain.
            Assert.Equal(2, Stored(site, "ScreenshotIDs").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length);

            EditEntry(site, title);
            // The logo is served from Libraries/{id}.img, uses the title as its alt text and has a
            // delete link right after it.
            Assert.Matches(@"<img id=""[^""]*_logoImage"" src=""Libraries/" + logoId + @"\.img"" alt=""" + title + @""" />\s*<a id=""[^""]*_deleteImage""", site.Page);
            // Each screenshot is shown as a .tmb.img thumbnail followed by its own remove link.
            Assert.Equal(2, Regex.Matches(site.Page, @"\.tmb\.img"" />\s*<a id=""[^""]*_removeImage").Count);
            using (Image logo = Image.FromStream(new MemoryStream(Site.FetchBytes("Libraries/" + logoId + ".img"))))
            {
                // The 600x400 upload is expected at width 150, with the height scaled by the same
                // ratio: 400 * 150 / 600 = 100.
                Assert.Equal(new Size(150, 100), logo.Size);
            }
        }

        [Fact]
        public void RemovingAScreenshotAndDeletingTheLogoUpdateTheEntry()
        {
            string title = "Deletes " + Guid.NewGuid();
            Site site = SaveWithImages(title, "");
            string[] screenshots = Stored(site, "ScreenshotIDs").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            EditEntry(site, title);

            // With no text to start after, this clicks the first remove link, so the first
            // screenshot goes and only screenshots[1] should remain.
            site.PostBack("removeImage");
            Assert.Contains("class=\"message\">The image was deleted.</span>", site.Page);
            Assert.Single(Regex.Matches(site.Page, "_removeImage"));

            site.PostBack("deleteImage");
            Assert.Contains("class=\"message\">The image was deleted.</span>", site.Page);
            Assert.DoesNotContain("_logoImage", site.Page);
            Assert.DoesNotContain("_deleteImage", site.Page);

            // The deletions are only checked in storage after this save: the test expects
            // Guid.Empty as the LogoID and just the second screenshot ID.
            site.PostBack("saveButton");
            Assert.Equal(Guid.Empty.ToString(), Stored(site, "LogoID"));
            Assert.Equal(screenshots[1], Stored(site, "ScreenshotIDs"));
        }
    }
}
