using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Web;
using System.Web.Routing;
using NavigationIdentitySPA;
using Xunit;

namespace Security.Tests
{
    public class WebSiteTests
    {
        private class TestGlobal : Global
        {
            public void RaiseError(HttpContext context)
            {
                typeof(HttpApplication).GetField("context", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, context);
                Application_Error(this, EventArgs.Empty);
            }
        }

        [Theory]
        [InlineData("/Authentication/Login", "Login")]
        [InlineData("/", "Home")]
        public void RoutesOpenTheSinglePage(string path, string view)
        {
            Site.Request(path);
            var route = HttpContext.Current.Request.RequestContext.RouteData;
            Assert.Equal("~/Views/Shared/Index.aspx", ((PageRouteHandler)route.RouteHandler).VirtualPath);
            Assert.Equal(view, route.Values["view"]);
        }

        [Fact]
        public void ViewsSelectOnlyForTheirOwnView()
        {
            Func<string, object>[] selects =
            {
                new NavigationIdentitySPA.Views.Home.Home().Select,
                new NavigationIdentitySPA.Views.Home.About().Select,
                new NavigationIdentitySPA.Views.Home.Contact().Select,
                new NavigationIdentitySPA.Views.Account.ExternalLoginFailure().Select,
            };
            string[] views = { "Home", "About", "Contact", "Failure" };
            for (int i = 0; i < views.Length; i++)
            {
                foreach (var view in views)
                {
                    Assert.Equal(view == views[i], selects[i](view) != null);
                }
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SecurityErrorGoesToLoginWithReturnUrl(bool wrapped)
        {
            var routed = Site.Request("/Manage");
            var context = HttpContext.Current;
            Exception error = new SecurityException();
            context.AddError(wrapped ? new HttpUnhandledException("failed", error) : error);

            new TestGlobal().RaiseError(context);

            Assert.Equal("/Authentication/Login?ReturnUrl=%2FManage", routed.Response.RedirectLocation);
        }

        [Fact]
        public void OtherErrorsAreLeftAlone()
        {
            var routed = Site.Request("/Manage");
            var context = HttpContext.Current;
            context.AddError(new InvalidOperationException());

            new TestGlobal().RaiseError(context);

            Assert.Null(routed.Response.RedirectLocation);
        }

        [Fact]
        public async System.Threading.Tasks.Task SiteServesTheSinglePage()
        {
            var site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "003_NavigationIdentitySPA");
            Process.Start("bash", Path.Combine(site, "serve")).WaitForExit();
            try
            {
                using (var client = new HttpClient())
                {
                    foreach (var path in new[] { "/", "/Authentication/Login" })
                    {
                        var response = await client.GetAsync("http://127.0.0.1:8080" + path);
                        Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
                        Assert.Contains("id=\"form1\"", await response.Content.ReadAsStringAsync());
                    }
                }
            }
            finally
            {
                Process.Start("bash", Path.Combine(site, "serve") + " stop").WaitForExit();
            }
        }
    }
}
