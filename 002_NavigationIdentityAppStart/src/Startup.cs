/*
 * Configures OWIN sign-in with an application cookie and Google login; unauthenticated requests
 * are redirected to the login route.
 */
using Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security.Cookies;

namespace NavigationIdentity.App_Start
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.UseCookieAuthentication(new CookieAuthenticationOptions()
            {
                AuthenticationType = "ApplicationCookie",
                LoginPath = new PathString("/Authentication/Login")
            });

            // Google sign-in below writes its result into this external cookie.
            app.UseExternalSignInCookie("ExternalCookie");

            app.UseGoogleAuthentication();
        }
    }
}
