/*
 * Drives the WebForm1 page over real HTTP against a site started once for the test class. The Site
 * fixture runs start.sh with its own ports and waits for the page to answer. Browser keeps one
 * cookie container and the HTML of the last page it received. Each postback sends back that page's
 * __VIEWSTATE and __EVENTVALIDATION, so consecutive Post calls build on the server state the
 * previous call left. xUnit makes a new test class instance per test, so every test gets a new
 * Browser and cookie session, loaded in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace WebApplication1.Tests
{
    /// <summary>
    /// Starts the site with the project's start script on ports of its own, and stops it and
    /// everything it started at the end.
    /// </summary>
    public sealed class Site : IDisposable
    {
        public const string Page = "http://127.0.0.1:8091/WebForm1.aspx";
        private readonly Process script;

        public Site()
        {
            // The script path climbs four directories from the test output folder.
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(AppContext.BaseDirectory, "../../../../start.sh"));
            start.Environment["PORT"] = "8091";
            start.Environment["FASTCGI_PORT"] = "9091";
            script = Process.Start(start);
            // Load returns null while the site refuses connections, so this polls up to 120 times,
            // one second apart. If the site never answers, the constructor still returns without
            // an error.
            for (int i = 0; i < 120 && new Browser().Load() == null; i++)
                Thread.Sleep(1000);
        }

        public void Dispose()
        {
            // Passing true kills the whole process tree, so the processes the script started stop
            // too.
            script.Kill(true);
            script.WaitForExit();
        }
    }

    /// <summary>
    /// One cookie session that posts back the form that the page last rendered.
    /// </summary>
    public class Browser
    {
        private readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        private string page;

        public string Load()
        {
            // Result wraps any request failure in an AggregateException. Only a successful GET
            // replaces page, so a failure keeps the previous HTML.
            try { return page = http.GetStringAsync(Site.Page).Result; }
            catch (AggregateException) { return null; }
        }

        public HttpResponseMessage Send(HttpContent content, string path = "")
        {
            // The path is appended to the page URL, so "/Loadsalesorder" posts to
            // WebForm1.aspx/Loadsalesorder. Any non-success status throws and fails the test.
            HttpResponseMessage response = http.PostAsync(Site.Page + path, content).Result;
            response.EnsureSuccessStatusCode();
            return response;
        }

        public void Post(string eventType, string data)
        {
            // Every post targets MaterialGrid's UniqueID. The data text is spliced in unescaped
            // and must already be JSON. For example, Post("endAdd", "{\"Materialcode\":1}") sends
            // {"eventType":"endAdd","data":{"Materialcode":1}}.
            page = Send(new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__VIEWSTATE"] = Field("__VIEWSTATE"),
                ["__EVENTVALIDATION"] = Field("__EVENTVALIDATION"),
                ["__EVENTTARGET"] = "ctl00$ContentPlaceHolder1$MaterialGrid",
                ["__EVENTARGUMENT"] = "{\"eventType\":\"" + eventType + "\",\"data\":" + data + "}",
            })).Content.ReadAsStringAsync().Result;
        }

        private string Field(string name)
        {
            // The hidden field's id must be directly followed by its value attribute. When nothing
            // matches, the failed group yields an empty string.
            return Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The grid's rendered rows, cells joined by | and rows by ;.</summary>
        public string Rows(string grid)
        {
            // The grid writes each row as "</tr><tr><td>a</td><td>b</td>" and closes with "</tr>",
            // so each data row reads "<tr><td>a</td><td>b</td></tr>". The header row uses th cells
            // and is skipped. Cells stay HTML-encoded, and a grid without rows gives "".
            string table = Regex.Match(page, "<table id=\"ctl00_ContentPlaceHolder1_" + grid + "\">(.*?)</table>").Groups[1].Value;
            return string.Join(";", Regex.Matches(table, "<tr><td>(.*?)</td></tr>").Select(m => m.Groups[1].Value.Replace("</td><td>", "|")));
        }
    }

    public class WebForm1Tests : IClassFixture<Site>
    {
        private readonly Browser browser = new Browser();

        public WebForm1Tests(Site site)
        {
            // This first GET supplies the state fields that Post copies back.
            browser.Load();
        }

        [Fact]
        public void ProductGridListsSeededProductsOnLoadAndPostback()
        {
            // The product rows must be the same before and after a MaterialGrid postback.
            Assert.Equal("10001|ALFKI;10002|ANATR", browser.Rows("ProductGrid"));
            browser.Post("endAdd", "{\"Materialcode\":1,\"Materialname\":\"Steel\"}");
            Assert.Equal("10001|ALFKI;10002|ANATR", browser.Rows("ProductGrid"));
        }

        [Fact]
        public void AddListsNewRowsNewestFirst()
        {
            browser.Post("endAdd", "{\"Materialcode\":1,\"Materialname\":\"Steel\"}");
            browser.Post("endAdd", "{\"Materialcode\":2,\"Materialname\":\"Copper\"}");
            // Each material row is expected as four cells, with 0 first and the second cell empty.
            Assert.Equal("0||2|Copper;0||1|Steel", browser.Rows("MaterialGrid"));
        }

        [Fact]
        public void EditUpdatesTheRowFoundByProductcode()
        {
            browser.Post("endAdd", "{\"Materialcode\":1,\"Materialname\":\"Steel\"}");
            browser.Post("endEdit", "{\"Productcode\":0,\"Materialcode\":5,\"Materialname\":\"Brass\"}");
            Assert.Equal("0||5|Brass", browser.Rows("MaterialGrid"));
            // Materialname is left out of this data, yet Brass must remain.
            browser.Post("endEdit", "{\"Productcode\":0,\"Materialcode\":40000}");
            Assert.Equal("0||40000|Brass", browser.Rows("MaterialGrid"));
            // No row has Productcode 3, so this edit must change nothing.
            browser.Post("endEdit", "{\"Productcode\":3,\"Materialname\":\"Tin\"}");
            Assert.Equal("0||40000|Brass", browser.Rows("MaterialGrid"));
        }

        [Fact]
        public void DeleteRemovesOnlyTheRowWithThatMaterialcode()
        {
            browser.Post("endAdd", "{\"Materialcode\":1,\"Materialname\":\"Steel\"}");
            browser.Post("endAdd", "{\"Materialcode\":2,\"Materialname\":\"Copper\"}");
            browser.Post("endDelete", "{\"Materialcode\":1}");
            Assert.Equal("0||2|Copper", browser.Rows("MaterialGrid"));
            // Deleting a Materialcode that no row has leaves the grid as it was.
            browser.Post("endDelete", "{\"Materialcode\":7}");
            Assert.Equal("0||2|Copper", browser.Rows("MaterialGrid"));
        }

        [Theory]
        [InlineData("10001", "{\"d\":[{\"Productcode\":10001,\"Productname\":\"ALFKI\"}]}")]
        [InlineData("10002", "{\"d\":[{\"Productcode\":10002,\"Productname\":\"ANATR\"}]}")]
        [InlineData("99999", "{\"d\":[]}")]
        public void LoadsalesorderAnswersTheProductForItsCode(string code, string json)
        {
            // The server is expected to wrap the answer in a "d" property, giving an empty array
            // for an unknown code.
            HttpContent body = new StringContent("{\"code\":\"" + code + "\"}", Encoding.UTF8, "application/json");
            Assert.Equal(json, browser.Send(body, "/Loadsalesorder").Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void FreshLoadStartsWithAnEmptyMaterialGrid()
        {
            browser.Post("endAdd", "{\"Materialcode\":1,\"Materialname\":\"Steel\"}");
            // This reload keeps the same cookies, yet the expected grid holds only Copper, so the
            // earlier add must not survive a fresh GET.
            browser.Load();
            browser.Post("endAdd", "{\"Materialcode\":2,\"Materialname\":\"Copper\"}");
            Assert.Equal("0||2|Copper", browser.Rows("MaterialGrid"));
        }
    }
}
