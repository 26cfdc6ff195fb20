/*
 * Drives the web site from outside. One test raises an application error through a Global
 * subclass; the others start the site with its serve script, shared per test class, and walk its
 * pages over HTTP on port 8080. Browser keeps cookies, address and page, and each Post scrapes the
 * current page's form and sends it back. A new Browser starts without cookies, which is how tests
 * begin logged off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using NavigationIdentitySPA;
using Xunit;

namespace Security.Tests
{
    public class WebSiteTests
    {
        private class TestGlobal : Global
        {
            /// <summary>
            /// Stores the context in HttpApplication's non-public context field by reflection, then
            /// calls Application_Error directly so the handler sees that context without a real
            /// request pipeline.
            /// </summary>
            public void RaiseError(HttpContext context)
            {
                typeof(HttpApplication).GetField("context", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, context);
                Application_Error(this, EventArgs.Empty);
            }
        }

        [Fact]
        public void OtherErrorsAreLeftAlone()
        {
            var routed = Site.Request("/Manage");
            var context = HttpContext.Current;
            // An InvalidOperationException is added as the request's error; the handler must not
            // redirect for it.
            context.AddError(new InvalidOperationException());

            new TestGlobal().RaiseError(context);

            Assert.Null(routed.Response.RedirectLocation);
        }
    }

    /// <summary>
    /// The site as 003_NavigationIdentitySPA/serve serves it, for the tests of this class.
    /// </summary>
    public class ServedSite : IDisposable
    {
        /// <summary>
        /// Climbs five directories from the test output folder to reach the serve script.
        /// </summary>
        private static readonly string Serve = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "003_NavigationIdentitySPA", "serve");

        public ServedSite()
        {
            // Blocks until the script exits, so the site is started before any test of the class
            // runs; Dispose runs the same script with stop.
            Process.Start("bash", Serve).WaitForExit();
        }

        public void Dispose()
        {
            Process.Start("bash", Serve + " stop").WaitForExit();
        }
    }

    /// <summary>
    /// The site's jobs, done through its pages as a browser does them.
    /// </summary>
    public class ServedSiteTests : IClassFixture<ServedSite>
    {
        /// <summary>
        /// xUnit makes a new instance per test, so every test registers its own unique user name
        /// and no test collides with an account made by another.
        /// </summary>
        private readonly string name = "user" + Guid.NewGuid().ToString("N");

        private Browser Register(string password, string confirmPassword)
        {
            var browser = new Browser("/Register");
            browser.Post("Register", "UserName", name, "Password", password, "ConfirmPassword", confirmPassword);
            return browser;
        }

        [Fact]
        public void AboutShowsOnlyItsView()
        {
            var page = new Browser("/About").Page;

            Assert.Contains("<h2>About</h2>", page);
            foreach (var other in new[] { "Home", "Contact", "Log in", "Register", "Login failure", "Manage account" })
            {
                Assert.DoesNotContain("<h2>" + other + "</h2>", page);
            }
        }

        [Fact]
        public void RegisterGreetsTheUserUntilLogOff()
        {
            var browser = Register("secret1", "secret2");
            Assert.Contains("The password and confirmation password do not match.", browser.Page);

            browser.Post("Register", "UserName", name, "Password", "secret1", "ConfirmPassword", "secret1");
            Assert.Equal("/", browser.Address.PathAndQuery);
            Assert.Contains("Hello, " + name + "!", browser.Page);

            browser.Post("Log off");
            Assert.Contains("<h2>Home</h2>", browser.Page);
            Assert.DoesNotContain("Hello,", browser.Page);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Register("secret1", "secret1");
            var browser = new Browser("/Authentication/Login");

            browser.Post("Log in", "UserName", name, "Password", "secret2");

            Assert.Contains("Invalid username or password.", browser.Page);
            Assert.DoesNotContain("Hello,", browser.Page);
        }

        [Fact]
        public void ManageAsksToLogInFirstAndChangesThePassword()
        {
            Register("secret1", "secret1");
            var browser = new Browser("/Manage");
            // Visiting Manage while logged off redirects to the login page with the return path
            // encoded in the query.
            Assert.Equal("/Authentication/Login?ReturnUrl=%2FManage", browser.Address.PathAndQuery);
            Assert.Contains("<h2>Log in</h2>", browser.Page);

            browser.Post("Log in", "UserName", name, "Password", "secret1");
            Assert.Equal("/Manage", browser.Address.PathAndQuery);
            Assert.Contains("You're logged in as " + name + ".", browser.Page);

            browser.Post("Change password", "OldPassword", "secret1", "NewPassword", "secret2", "ConfirmPassword", "secret2");
            browser.Post("Log off");
            // A fresh Browser has no cookies, so this login checks the new password from a
            // logged-off state.
            browser = new Browser("/Authentication/Login");
            browser.Post("Log in", "UserName", name, "Password", "secret2");
            Assert.Contains("Hello, " + name + "!", browser.Page);
        }

        [Fact]
        public void ExternalLoginEndsOnTheFailureView()
        {
            var browser = new Browser("/Authentication/Login");

            browser.Post("Google");

            Assert.Equal("/Failure", browser.Address.PathAndQuery);
            Assert.Contains("<h2>Login failure</h2>", browser.Page);
        }
    }

    /// <summary>
    /// Keeps its cookies, follows redirects, and posts a page's form back with its hidden fields,
    /// the given fields (named by the end of their id) and the pressed button or link.
    /// </summary>
    internal class Browser
    {
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        public Browser(string path)
        {
            Read(client.GetAsync("http://127.0.0.1:8080" + path).Result);
        }

        public Uri Address { get; private set; }
        public string Page { get; private set; }

        /// <summary>
        /// Fields come in pairs of id suffix and value; pressed is either a submit button's value
        /// or the text of a __doPostBack link.
        /// </summary>
        public void Post(string pressed, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // Only hidden inputs whose attributes appear in the order type, name, id, value are
            // picked up; their values are HTML-decoded before reposting.
            foreach (Match hidden in Regex.Matches(Page, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            {
                form[hidden.Groups[1].Value] = WebUtility.HtmlDecode(hidden.Groups[2].Value);
            }
            for (int i = 0; i < fields.Length; i += 2)
            {
                // The field is found by an id ending in an underscore and the given suffix, e.g.
                // UserName matches an id ending _UserName, and the value goes under that input's
                // name.
                form[Regex.Match(Page, "name=\"([^\"]*)\" id=\"[^\"]*_" + fields[i] + "\"").Groups[1].Value] = fields[i + 1];
            }
            var button = Regex.Match(Page, "name=\"([^\"]*)\" value=\"" + pressed + "\"");
            if (button.Success)
            {
                form[button.Groups[1].Value] = pressed;
            }
            else
            {
                // With no matching button, the link whose text is pressed is found and its
                // postback target, between the encoded quotes, becomes __EVENTTARGET.
                form["__EVENTTARGET"] = Regex.Match(Page, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + pressed + "<").Groups[1].Value;
            }
            var action = WebUtility.HtmlDecode(Regex.Match(Page, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value);
            // The form action may be relative, so it is resolved against the current page address.
            Read(client.PostAsync(new Uri(Address, action), new FormUrlEncodedContent(form)).Result);
        }

        private void Read(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // HttpClient follows redirects, so RequestMessage holds the final request and Address
            // becomes the page actually shown, as the path assertions rely on.
            Address = response.RequestMessage.RequestUri;
            Page = response.Content.ReadAsStringAsync().Result;
        }
    }
}
