using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Web;
using System.Web.Routing;
using NavigationIdentity.App_Start;
using NavigationIdentitySPA;
using Xunit;

namespace Security.Tests
{
    public class WebSiteTests
    {
        static WebSiteTests()
        {
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        private class TestGlobal : Global
        {
            public void RaiseError(HttpContext context)
            {
                typeof(HttpApplication).GetField("context", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, context);
                Application_Error(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A request to path, routed by the site's routes, as the current request.
        /// </summary>
        internal static HttpContext Request(string path)
        {
            var context = new HttpContext(new HttpRequest("", "http://localhost" + path, ""), new HttpResponse(new StringWriter()));
            var routed = new TestContext(path);
            context.Request.RequestContext.HttpContext = routed;
            context.Request.RequestContext.RouteData = RouteTable.Routes.GetRouteData(routed);
            HttpContext.Current = context;
            return context;
        }

        [Theory]
        [InlineData("/Authentication/Login", "Login")]
        [InlineData("/", "Home")]
        public void RoutesOpenTheSinglePage(string path, string view)
        {
            var route = RouteTable.Routes.GetRouteData(new TestContext(path));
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
            var context = Request("/Manage");
            Exception error = new SecurityException();
            context.AddError(wrapped ? new HttpUnhandledException("failed", error) : error);

            new TestGlobal().RaiseError(context);

            Assert.Equal("/Authentication/Login?ReturnUrl=%2FManage", context.Request.RequestContext.HttpContext.Response.RedirectLocation);
        }

        [Fact]
        public void OtherErrorsAreLeftAlone()
        {
            var context = Request("/Manage");
            context.AddError(new InvalidOperationException());

            new TestGlobal().RaiseError(context);

            Assert.Null(context.Request.RequestContext.HttpContext.Response.RedirectLocation);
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
