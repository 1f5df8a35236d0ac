/*
 * Drives the admin page of the running example site through Site, which keeps the last page and
 * replays its link-button postbacks, and checks the rendered HTML. Titles get a fresh Guid because
 * every test writes into one shared store, so a match can only come from the entry the test just
 * made. CreateEntry is also used by PublicTests to make entries.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Showcases.Tests
{
    /// <summary>
    /// The admin page of the example site: registration, command panel and list.
    /// </summary>
    public class AdminTests
    {
        /// <summary>
        /// Creates an entry through the panel and leaves it in the list view.
        /// </summary>
        internal static Site CreateEntry(string path, string title, string visible)
        {
            // Every later postback goes back to this path, query included, so a provider named in
            // it stays in effect for the whole sequence.
            Site site = new Site(path);
            // The edit form must be open first, because Field finds the Title and Visible inputs
            // by their labels in the current page.
            site.PostBack("createButton");
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Inputs named here are left out of the copy of the page's own fields and posted with
            // these values instead.
            values.Add(site.Field("Title"), title);
            values.Add(site.Field("Visible"), visible);
            site.PostBack("saveButton", null, values);
            // Switches to the list view, so the caller's page holds the new entry's row.
            site.PostBack("showcaseViewButton");
            return site;
        }

        /// <summary>
        /// Checks the module's names and description and its toolbox item on the admin page.
        /// </summary>
        [Fact]
        public void AdminPageShowsTheModuleAndItsToolbox()
        {
            string page = Site.Fetch("Admin.aspx");
            Assert.Contains("Showcases (Showcases)", page);
            Assert.Contains("Showcases of customer projects", page);
            Assert.Contains("<li class=\"toolbox\">Showcase view: Lists the visible showcases", page);
        }

        [Fact]
        public void ProviderListHoldsTheViewableProvidersAndTheQueryPicksOne()
        {
            string title = "Archived " + Guid.NewGuid();
            Site archive = CreateEntry("Admin.aspx?provider=Showcases_Archive", title, "True");
            Assert.Contains(title, archive.Page);
            // The provider taken from the query must be the selected option in the provider list.
            Assert.Contains("<option selected=\"selected\" value=\"Showcases_Archive\">Showcases Archive</option>", archive.Page);

            // A plain fetch should select the default provider, list Showcases_Archive but not
            // Showcases_Private, and not show the entry saved in the archive.
            string page = Site.Fetch("Admin.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"Showcases\">Showcases</option>", page);
            Assert.Contains("<option value=\"Showcases_Archive\">Showcases Archive</option>", page);
            Assert.DoesNotContain("Showcases_Private", page);
            Assert.DoesNotContain(title, page);
        }

        [Fact]
        public void ViewButtonsSwitchTheView()
        {
            Site site = new Site("Admin.aspx");
            site.PostBack("categoriesViewButton");
            Assert.Contains("<p class=\"view\">CategoriesView</p>", site.Page);
            // In the categories view the command panel no longer offers createButton; the showcase
            // view brings it back.
            Assert.DoesNotContain("createButton", site.Page);
            site.PostBack("showcaseViewButton");
            Assert.Contains("createButton", site.Page);
        }

        [Fact]
        public void SavedEntryIsListedAndHideAndShowSwitchItsRow()
        {
            string title = "Entry " + Guid.NewGuid();
            Site site = CreateEntry("Admin.aspx", title, "True");
            // Allows any attributes on the row, so the same pattern finds the entry whether it is
            // hidden or shown.
            string row = "<tr[^>]*>\\s*<td>" + title + "</td>";
            Assert.Matches("<tr>\\s*<td>" + title + "</td>", site.Page);

            // Passing the title clicks the first hideButton after that text, which is the one in
            // this entry's row.
            site.PostBack("hideButton", title, null);
            // Once hidden, the row gets the class " invisibleOnSite" with a leading space, and its
            // Edit link is followed by showButton instead of hideButton.
            Assert.Matches("<tr class=\" invisibleOnSite\">\\s*<td>" + title + "</td>", site.Page);
            Assert.Matches(row + "[^<]*<td>\\s*<a[^>]*>Edit</a>\\s*<a[^>]*showButton", site.Page);

            site.PostBack("showButton", title, null);
            Assert.Matches(row + "[^<]*<td>\\s*<a[^>]*>Edit</a>\\s*<a[^>]*hideButton", site.Page);
            Assert.Matches("<tr>\\s*<td>" + title + "</td>", site.Page);
        }

        [Fact]
        public void EditViewHidesTheImageIdRows()
        {
            Site site = new Site("Admin.aspx");
            site.PostBack("createButton");
            // Field returns "" when no labelled text box matches, so a non-empty Title shows the
            // lookup works and the two empty results show those rows are absent.
            Assert.NotEqual("", site.Field("Title"));
            Assert.Equal("", site.Field("LogoID"));
            Assert.Equal("", site.Field("ScreenshotIDs"));
        }
    }
}
