/*
 * Makes entries through the admin helpers, then fetches the public Default.aspx list and the
 * detail pages it links to. Each fetch is a fresh GET of the rendered HTML, and a fresh Guid in
 * each title keeps matches to the entries of the current test. DetailOf turns a list link into the
 * detail URL that the later fetches use.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Telerik.Showcases.Tests
{
    /// <summary>
    /// The public page of the example site, on entries made through the admin panel.
    /// </summary>
    public class PublicTests
    {
        /// <summary>
        /// The item's detail URL as the public list links to it.
        /// </summary>
        private static string DetailOf(string list, string title)
        {
            // List links are relative query strings beginning with ?ItemID=, so the detail URL is
            // built by putting Default.aspx in front of the captured href.
            Match link = Regex.Match(list, @"href=""(\?ItemID=[^""]+)"">" + title + "</a>");
            Assert.True(link.Success, title + " is not listed");
            return "Default.aspx" + link.Groups[1].Value;
        }

        [Fact]
        public void ListShowsVisibleEntriesWithTheirLogos()
        {
            string withLogo = "Logo " + Guid.NewGuid();
            string withoutLogo = "Plain " + Guid.NewGuid();
            string hidden = "Hidden " + Guid.NewGuid();
            ImagesTests.SaveWithImages(withLogo, "");
            AdminTests.CreateEntry("Admin.aspx", withoutLogo, "True");
            AdminTests.CreateEntry("Admin.aspx", hidden, "False");

            string list = Site.Fetch("Default.aspx");
            // An entry with a logo shows an image link with empty alt text before its item link.
            Assert.Matches(@"_imageLink_\d+""><img src=""Libraries/[-0-9a-f]+\.img"" alt="""" /></a>\s*<a [^>]*>" + withLogo + "</a>", list);
            // An entry without a logo has its item link directly inside its div, with no image
            // link before it.
            Assert.Matches(@"<div class=""showcase"">\s*<a [^>]*itemLink[^>]*>" + withoutLogo + "</a>", list);
            // The entry saved with Visible set to False must not appear anywhere in the list.
            Assert.DoesNotContain(hidden, list);
        }

        [Fact]
        public void DetailShowsCompanyProjectLogoAndScreenshots()
        {
            string linked = "Linked " + Guid.NewGuid();
            string plain = "Unlinked " + Guid.NewGuid();
            // One entry has a company site and one does not, so both ways of showing the company
            // name are covered.
            ImagesTests.SaveWithImages(linked, "http://company.example/");
            ImagesTests.SaveWithImages(plain, "");
            string list = Site.Fetch("Default.aspx");

            string detail = Site.Fetch(DetailOf(list, linked));
            Assert.Matches(@"<a id=""[^""]*companySiteLink"" href=""http://company.example/"">Company of " + linked + "</a>", detail);
            Assert.Matches(@"<a id=""[^""]*ProjectUrl"" href=""http://project.example/"">", detail);
            Assert.Matches(@"<img id=""[^""]*showcaseLogoPicture"" src=""Libraries/[-0-9a-f]+\.img"" alt=""" + linked + @""" />", detail);
            // Each screenshot's thumbnail is wrapped in a link to the full image, and the same-ID
            // check ties every thumbnail to its own picture.
            MatchCollection screenshots = Regex.Matches(detail, @"href=""Libraries/([-0-9a-f]+)\.img""><img src=""Libraries/([-0-9a-f]+)\.tmb\.img""");
            Assert.Equal(2, screenshots.Count);
            foreach (Match screenshot in screenshots)
            {
                Assert.Equal(screenshot.Groups[1].Value, screenshot.Groups[2].Value);
            }
            // Replacing "?" gives Default.aspx?mode=Item&ItemID=..., and that page is expected to
            // show the same company link and logo.
            string single = Site.Fetch(DetailOf(list, linked).Replace("?", "?mode=Item&"));
            Assert.Contains("href=\"http://company.example/\">Company of " + linked + "</a>", single);
            Assert.Contains("showcaseLogoPicture", single);

            detail = Site.Fetch(DetailOf(list, plain));
            // Without a company site there is no link, and the company name appears in a plain
            // paragraph instead.
            Assert.DoesNotContain("companySiteLink", detail);
            Assert.Matches(@"<p class=""company"">\s*Company of " + plain + @"\s*</p>", detail);
        }
    }
}
