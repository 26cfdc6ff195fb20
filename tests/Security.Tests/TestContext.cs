using System.Collections;
using System.Web;

namespace Security.Tests
{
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
        /// The cookies this response set, sent with the next request.
        /// </summary>
        public TestContext Next(string path)
        {
            var next = new TestContext(path);
            foreach (string name in response.Cookies)
            {
                next.request.Cookies.Set(response.Cookies[name]);
            }
            return next;
        }

        private class TestRequest : HttpRequestBase
        {
            private readonly string path;
            private readonly HttpCookieCollection cookies = new HttpCookieCollection();
            public TestRequest(string path) { this.path = path; }
            public override string AppRelativeCurrentExecutionFilePath { get { return "~" + path; } }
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
