/*
 * Runs the site's pipeline directly on test contexts, checking that a refused anonymous request is
 * redirected to the login path and that a cookie set by one response authenticates the next
 * request from the same browser.
 */
using System.Security.Claims;
using System.Web;
using Microsoft.Owin.Host.SystemWeb;
using Xunit;

namespace Security.Tests
{
    public class StartupTests
    {
        private readonly OwinPipeline app = Site.Pipeline;

        [Fact]
        public void RefusedAnonymousRequestGoesToLoginPath()
        {
            var context = new TestContext("/Manage?x=1");
            app.Authenticate(context);
            // The 401 is set after authentication, just as a controller refusing the request would
            // set it.
            context.Response.StatusCode = 401;

            app.ApplyResponse(context);

            Assert.Equal(302, context.Response.StatusCode);
            // ApplicationPath "/" trims to "" and is followed by the login path, then
            // "?ReturnUrl=" and the escaped RawUrl "/Manage?x=1", which gives "%2FManage%3Fx%3D1".
            Assert.Equal("/Authentication/Login?ReturnUrl=%2FManage%3Fx%3D1", context.Response.RedirectLocation);
        }

        [Fact]
        public void ApplicationCookieAuthenticatesTheUser()
        {
            var signIn = new TestContext("/Authentication/Login");
            app.Authenticate(signIn);
            signIn.GetOwinContext().Authentication.SignIn(null,
                new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "alice") }, "ApplicationCookie"));

            var next = signIn.Next("/Manage");
            app.Authenticate(next);
            var anonymous = new TestContext("/Manage");
            app.Authenticate(anonymous);

            Assert.True(next.User.Identity.IsAuthenticated);
            Assert.Equal("alice", next.User.Identity.Name);
            // No cookie was sent, so no middleware sets User and it stays null.
            Assert.Null(anonymous.User);
        }
    }
}
