// Stand-in for Owin and Microsoft.Owin: the start-up's app builder, its Use* extensions and the
// per-request context whose authentication manager signs in, signs out, challenges and reads sign-ins.
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Microsoft.Owin.Security.Google;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class CookieAuthenticationExtensions
    {
        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            // Every cookie added here is active and reads its cookie on each request; the library
            // instead takes that from the options' AuthenticationMode.
            return app.Use(new CookieAuthenticationMiddleware(options.AuthenticationType, options.LoginPath, true));
        }
    }

    public static class GoogleAuthenticationExtensions
    {
        public static IAppBuilder UseGoogleAuthentication(this IAppBuilder app)
        {
            return app.Use(new GoogleAuthenticationMiddleware());
        }
    }

    /// <summary>
    /// Of Microsoft.AspNet.Identity.Owin: a passive cookie that holds an external sign-in.
    /// </summary>
    public static class AppBuilderExtensions
    {
        public static void UseExternalSignInCookie(this IAppBuilder app, string externalAuthenticationType)
        {
            // Unlike Microsoft.AspNet.Identity.Owin, this does not make the type the default
            // sign-in type or cap the cookie at five minutes; it only adds a passive cookie with
            // no login path.
            app.Use(new CookieAuthenticationMiddleware(externalAuthenticationType, new PathString(), false));
        }
    }
}

namespace Microsoft.Owin
{
    public struct PathString
    {
        public PathString(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public bool HasValue { get { return !string.IsNullOrEmpty(Value); } }
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
    }

    internal class OwinContext : IOwinContext, IAuthenticationManager
    {
        private readonly HttpContextBase context;
        private readonly List<AuthenticationMiddleware> middlewares;

        public OwinContext(HttpContextBase context, List<AuthenticationMiddleware> middlewares)
        {
            this.context = context;
            this.middlewares = middlewares;
        }

        public IAuthenticationManager Authentication { get { return this; } }

        public IEnumerable<AuthenticationDescription> GetAuthenticationTypes()
        {
            return middlewares.Select(m => m.Description);
        }

        public Task<AuthenticateResult> AuthenticateAsync(string authenticationType)
        {
            var middleware = Of(authenticationType).FirstOrDefault();
            var identity = middleware == null ? null : middleware.Read(context);
            return Task.FromResult(identity == null ? null : new AuthenticateResult(identity, middleware.Description));
        }

        public void Challenge(AuthenticationProperties properties, params string[] authenticationTypes)
        {
            foreach (var middleware in Of(authenticationTypes)) middleware.Challenge(context, properties);
        }

        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            foreach (var identity in identities)
            {
                // The cookie is written at once, whereas Microsoft.Owin only records the sign-in
                // and lets the matching middleware write it when the response starts.
                foreach (var middleware in Of(identity.AuthenticationType)) middleware.SignIn(context, identity, properties);
            }
        }

        public void SignOut(params string[] authenticationTypes)
        {
            foreach (var middleware in Of(authenticationTypes)) middleware.SignOut(context);
        }

        private IEnumerable<AuthenticationMiddleware> Of(params string[] authenticationTypes)
        {
            return middlewares.Where(m => authenticationTypes.Contains(m.Description.AuthenticationType));
        }
    }
}

namespace System.Web
{
    public static class HttpContextBaseExtensions
    {
        /// <summary>
        /// The request's OWIN context, which the host module makes when the request is authenticated.
        /// </summary>
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            var owinContext = context.Items[typeof(IOwinContext)] as IOwinContext;
            if (owinContext == null)
            {
                throw new InvalidOperationException("No OWIN context: the OWIN host module did not run for this request.");
            }
            return owinContext;
        }
    }
}
