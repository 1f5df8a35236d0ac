using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// The tests share one example site and its store; they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telerik.Showcases.Tests
{
    /// <summary>
    /// A browser of the example site in one: it keeps the last page and posts its form back the
    /// way Web Forms' __doPostBack does, with the text fields as they are or as given, and files.
    /// </summary>
    internal class Site
    {
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("SHOWCASES_URL") ?? "http://127.0.0.1:8080/";
        private static readonly HttpClient Client = new HttpClient();
        private string path;

        public string Page;

        public Site(string path)
        {
            this.path = path;
            this.Page = Fetch(path);
        }

        public static string Fetch(string path)
        {
            HttpResponseMessage response = Client.GetAsync(BaseUrl + path.TrimStart('/')).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }

        public static byte[] FetchBytes(string path)
        {
            return Client.GetByteArrayAsync(BaseUrl + path.TrimStart('/')).Result;
        }

        /// <summary>
        /// The name of the text box that follows the label with that text.
        /// </summary>
        public string Field(string label)
        {
            return Regex.Match(this.Page, ">" + label + @"</span>\s*<input[^>]*?name=""([^""]+)""").Groups[1].Value;
        }

        /// <summary>
        /// Clicks the first link button with that ID that comes after the text "after".
        /// </summary>
        public void PostBack(string id, string after, IDictionary<string, string> values, params KeyValuePair<string, byte[]>[] files)
        {
            Match target = new Regex(@"id=""[^""]*_" + id + @"(_\d+)?""[^>]*href=""javascript:__doPostBack\(&#39;([^&]+)&#39;")
                .Match(this.Page, after == null ? 0 : this.Page.IndexOf(after));
            Assert.True(target.Success, "no link button " + id);
            MultipartFormDataContent form = new MultipartFormDataContent();
            foreach (Match input in Regex.Matches(this.Page, "<input[^>]*>"))
            {
                string name = Regex.Match(input.Value, @"name=""([^""]+)""").Groups[1].Value;
                if (name.Length > 0 && !input.Value.Contains("type=\"file\"") && (values == null || !values.ContainsKey(name)))
                {
                    form.Add(new StringContent(name == "__EVENTTARGET" ? target.Groups[2].Value
                        : WebUtility.HtmlDecode(Regex.Match(input.Value, @"value=""([^""]*)""").Groups[1].Value)), name);
                }
            }
            foreach (KeyValuePair<string, string> value in values ?? new Dictionary<string, string>())
            {
                form.Add(new StringContent(value.Value), value.Key);
            }
            foreach (KeyValuePair<string, byte[]> file in files)
            {
                ByteArrayContent content = new ByteArrayContent(file.Value);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
                form.Add(content, file.Key, "image.png");
            }
            HttpResponseMessage response = Client.PostAsync(BaseUrl + this.path, form).Result;
            this.Page = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, this.Page);
        }

        public void PostBack(string id)
        {
            this.PostBack(id, null, null);
        }
    }
}
