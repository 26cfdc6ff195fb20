// Stand-in for Microsoft.Owin.Security (.Cookies, .Google). A sign-in is kept in a cookie named after
// its authentication type, protected with the machine key; an active cookie authenticates each
// request, and a 401 answer is redirected to its LoginPath. Google, a sign-in service, is not rebuilt:
// it is listed as an external login and answers a challenge by sending the browser back to the
// challenge's return address, signing no one in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;
using Microsoft.Owin;

namespace Microsoft.Owin.Security
{
    public interface IAuthenticationManager
    {
        IEnumerable<AuthenticationDescription> GetAuthenticationTypes();
        Task<AuthenticateResult> AuthenticateAsync(string authenticationType);
        void Challenge(AuthenticationProperties properties, params string[] authenticationTypes);
        void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities);
        void SignOut(params string[] authenticationTypes);
    }

    public class AuthenticationProperties
    {
        public string RedirectUri { get; set; }
        public bool IsPersistent { get; set; }
    }

    public class AuthenticationDescription
    {
        public string AuthenticationType { get; set; }
        public string Caption { get; set; }
    }

    public class AuthenticateResult
    {
        public AuthenticateResult(ClaimsIdentity identity, AuthenticationDescription description)
        {
            Identity = identity;
            Description = description;
        }

        public ClaimsIdentity Identity { get; }
        public AuthenticationDescription Description { get; }
    }

    public static class AuthenticationManagerExtensions
    {
        /// <summary>
        /// The external login providers: those with a caption to show.
        /// </summary>
        public static IEnumerable<AuthenticationDescription> GetExternalAuthenticationTypes(this IAuthenticationManager manager)
        {
            return manager.GetAuthenticationTypes().Where(d => d.Caption != null);
        }
    }

    internal abstract class AuthenticationMiddleware
    {
        public AuthenticationDescription Description { get; protected set; }
        public virtual void Authenticate(HttpContextBase context) { }
        public virtual void ApplyResponse(HttpContextBase context) { }
        public virtual ClaimsIdentity Read(HttpContextBase context) { return null; }
        public virtual void SignIn(HttpContextBase context, ClaimsIdentity identity, AuthenticationProperties properties) { }
        public virtual void SignOut(HttpContextBase context) { }
        public virtual void Challenge(HttpContextBase context, AuthenticationProperties properties) { }
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationOptions
    {
        public string AuthenticationType { get; set; }
        public PathString LoginPath { get; set; }
    }

    internal class CookieAuthenticationMiddleware : AuthenticationMiddleware
    {
        private readonly PathString loginPath;
        private readonly bool active;
        private readonly string cookieName;

        public CookieAuthenticationMiddleware(string authenticationType, PathString loginPath, bool active)
        {
            Description = new AuthenticationDescription { AuthenticationType = authenticationType };
            this.loginPath = loginPath;
            this.active = active;
            cookieName = ".AspNet." + authenticationType;
        }

        public override void Authenticate(HttpContextBase context)
        {
            var identity = active ? Read(context) : null;
            if (identity != null)
            {
                context.User = new ClaimsPrincipal(identity);
            }
        }

        public override void ApplyResponse(HttpContextBase context)
        {
            if (context.Response.StatusCode == 401 && loginPath.HasValue)
            {
                context.Response.StatusCode = 302;
                context.Response.RedirectLocation = context.Request.ApplicationPath.TrimEnd('/') + loginPath.Value
                    + "?ReturnUrl=" + Uri.EscapeDataString(context.Request.RawUrl);
            }
        }

        public override ClaimsIdentity Read(HttpContextBase context)
        {
            var cookie = context.Request.Cookies[cookieName];
            if (cookie == null || string.IsNullOrEmpty(cookie.Value))
            {
                return null;
            }
            try
            {
                // A cookie that is not base64 or fails unprotection reads as no sign-in; no expiry
                // is stored inside, so the cookie stays valid for as long as the browser sends it,
                // while the library's ticket carries an expiry time that it checks.
                var reader = new BinaryReader(new MemoryStream(MachineKey.Unprotect(Convert.FromBase64String(cookie.Value), cookieName)));
                var claims = new List<Claim>();
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    claims.Add(new Claim(reader.ReadString(), reader.ReadString(), ClaimValueTypes.String, reader.ReadString()));
                }
                return new ClaimsIdentity(claims, Description.AuthenticationType);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return null;
            }
        }

        public override void SignIn(HttpContextBase context, ClaimsIdentity identity, AuthenticationProperties properties)
        {
            var data = new MemoryStream();
            var writer = new BinaryWriter(data);
            // Only each claim's type, value and issuer are kept, so every claim comes back as a
            // string value type with its original issuer set to its issuer; the library's ticket
            // keeps those and the identity's name and role claim types too.
            writer.Write(identity.Claims.Count());
            foreach (var claim in identity.Claims)
            {
                writer.Write(claim.Type);
                writer.Write(claim.Value);
                writer.Write(claim.Issuer);
            }
            var cookie = new HttpCookie(cookieName, Convert.ToBase64String(MachineKey.Protect(data.ToArray(), cookieName))) { HttpOnly = true };
            if (properties != null && properties.IsPersistent)
            {
                cookie.Expires = DateTime.Now.AddDays(14);
            }
            context.Response.Cookies.Set(cookie);
        }

        public override void SignOut(HttpContextBase context)
        {
            context.Response.Cookies.Set(new HttpCookie(cookieName, "") { Expires = DateTime.Now.AddDays(-1) });
        }
    }
}

namespace Microsoft.Owin.Security.Google
{
    internal class GoogleAuthenticationMiddleware : AuthenticationMiddleware
    {
        public GoogleAuthenticationMiddleware()
        {
            Description = new AuthenticationDescription { AuthenticationType = "Google", Caption = "Google" };
        }

        public override void Challenge(HttpContextBase context, AuthenticationProperties properties)
        {
            context.Response.Redirect(properties.RedirectUri);
        }
    }
}
