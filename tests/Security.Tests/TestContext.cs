using System.Collections;
using System.IO;
using System.Web;
using System.Web.Routing;
using Microsoft.Owin.Host.SystemWeb;
using NavigationIdentity.App_Start;

namespace Security.Tests
{
    /// <summary>
    /// The web site as its host joins it: its routes, and the OWIN pipeline its start-up builds.
    /// </summary>
    internal static class Site
    {
        public static readonly OwinPipeline Pipeline;

        static Site()
        {
            System.AppDomain.CurrentDomain.SetData(".appPath", Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../../003_NavigationIdentitySPA/src")) + "/");
            System.AppDomain.CurrentDomain.SetData(".appVPath", "/");
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            Pipeline = OwinPipeline.Build(typeof(Startup).FullName);
        }

        /// <summary>
        /// A request to path, with the cookies that the previous response set, routed and
        /// authenticated as the site does, as the current request.
        /// </summary>
        public static TestContext Request(string path, TestContext previous = null)
        {
            var routed = previous == null ? new TestContext(path) : previous.Next(path);
            var parts = path.Split('?');
            var context = new HttpContext(new HttpRequest("", "http://localhost" + parts[0], parts.Length > 1 ? parts[1] : ""),
                new HttpResponse(new StringWriter()));
            context.Request.RequestContext.HttpContext = routed;
            context.Request.RequestContext.RouteData = RouteTable.Routes.GetRouteData(routed);
            HttpContext.Current = context;
            Pipeline.Authenticate(routed);
            return routed;
        }
    }

    /// <summary>
    /// The parts of a request that the site and its hosts read and write, without a web host.
    /// </summary>
    internal class TestContext : HttpContextBase
    {
        private readonly TestRequest request;
        private readonly HttpResponseBase response = new TestResponse();
        private readonly IDictionary items = new Hashtable();

        public TestContext(string path)
        {
            request = new TestRequest(path);
        }

        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override IDictionary Items { get { return items; } }
        public override System.Security.Principal.IPrincipal User { get; set; }

        /// <summary>
        /// The next request of the same browser: the cookies it sent, as this response set or removed them.
        /// </summary>
        public TestContext Next(string path)
        {
            var next = new TestContext(path);
            foreach (string name in request.Cookies)
            {
                next.request.Cookies.Set(request.Cookies[name]);
            }
            foreach (string name in response.Cookies)
            {
                var cookie = response.Cookies[name];
                if (cookie.Expires != System.DateTime.MinValue && cookie.Expires < System.DateTime.Now)
                {
                    next.request.Cookies.Remove(name);
                }
                else
                {
                    next.request.Cookies.Set(cookie);
                }
            }
            return next;
        }

        private class TestRequest : HttpRequestBase
        {
            private readonly string path;
            private readonly HttpCookieCollection cookies = new HttpCookieCollection();
            public TestRequest(string path) { this.path = path; }
            public override string AppRelativeCurrentExecutionFilePath { get { return "~" + path.Split('?')[0]; } }
            public override string PathInfo { get { return ""; } }
            public override string ApplicationPath { get { return "/"; } }
            public override string RawUrl { get { return path; } }
            public override HttpCookieCollection Cookies { get { return cookies; } }
        }

        private class TestResponse : HttpResponseBase
        {
            private readonly HttpCookieCollection cookies = new HttpCookieCollection();
            public override int StatusCode { get; set; } = 200;
            public override string RedirectLocation { get; set; }
            public override HttpCookieCollection Cookies { get { return cookies; } }
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
            public override void Redirect(string url) { RedirectLocation = url; }
        }
    }
}
