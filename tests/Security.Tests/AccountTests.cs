/*
 * Drives AccountController through a simulated browser, one request after another. Each Controller
 * call builds the next request from the last one through Site.Request, so it carries the cookies
 * that the previous response set or removed. Site.Request also routes the request, makes it
 * current and authenticates it before a new controller is made for it. Order therefore matters: a
 * sign-in done in one step shows up only on the requests that follow it.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Web;
using Microsoft.Owin.Security;
using NavigationIdentitySPA.Controllers;
using NavigationIdentitySPA.Models;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The account views' data methods, called as the views call them, one request after another.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Each test gets its own instance, so each test registers a name that no other run has
        /// used.
        /// </summary>
        private readonly string name = "user" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// The last request made; it holds the cookie chain that joins one step to the next.
        /// </summary>
        private TestContext request;

        private AccountController Controller(string path)
        {
            request = Site.Request(path, request);
            return new AccountController();
        }

        private bool LogIn(string password)
        {
            var account = Controller("/Authentication/Login?ReturnUrl=%2FManage");
            account.Login(new LoginViewModel { UserName = name, Password = password }, "/Manage");
            // A failed login shows only as an error added to ModelState.
            return account.ModelState.IsValid;
        }

        /// <summary>
        /// Signs in with an external provider, as its middleware would, and comes back to the Callback view.
        /// </summary>
        private ExternalLoginConfirmationViewModel ExternalCallback(string key)
        {
            // The identity's type "ExternalCookie" picks the cookie that gets written, and the
            // provider key rides in the NameIdentifier claim with "Google" as its issuer, since
            // the cookie keeps each claim's type, value and issuer.
            Controller("/Authentication/Login").Authentication().SignIn(null, new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, key, ClaimValueTypes.String, "Google"),
                new Claim(ClaimTypes.Name, "External User")
            }, "ExternalCookie"));
            return Controller("/Callback").GetExternalLogin("Callback");
        }

        private string UserName()
        {
            var user = Controller("/").GetUser();
            // Null when the request carries no signed-in user.
            return user == null ? null : user.Name;
        }

        [Fact]
        public void ExternalLoginCreatesItsUserAndCanSetAPassword()
        {
            var key = Guid.NewGuid().ToString();
            // The suggestion comes from the external Name claim "External User", which is expected
            // back with its space removed.
            Assert.Equal("ExternalUser", ExternalCallback(key).UserName);

            var account = Controller("/Callback");
            account.ExternalLoginConfirmation(new ExternalLoginConfirmationViewModel { UserName = name });
            Assert.True(account.ModelState.IsValid);
            Assert.Equal(name, UserName());
            // The single login's provider is the issuer of the external claim.
            Assert.Equal(new[] { "Google" }, Controller("/Manage").GetLogins().Select(l => l.LoginProvider));

            account = Controller("/Manage");
            Assert.NotNull(account.GetSetPassword());
            account.SetPassword(new ManageUserViewModel { NewPassword = "secret1", ConfirmPassword = "secret1" });
            Controller("/").LogOff();
            // Logging off and then back in with the new password shows that the password was
            // stored on the external account.
            Assert.True(LogIn("secret1"));

            Controller("/").LogOff();
            // The same provider key is already linked, so the callback offers no confirmation and
            // signs that user in again instead.
            Assert.Null(ExternalCallback(key));
            Assert.Equal(name, UserName());
        }

        [Fact]
        public void ExternalLoginWithoutUserNameCreatesNoUser()
        {
            ExternalCallback(Guid.NewGuid().ToString());

            var account = Controller("/Callback");
            account.ExternalLoginConfirmation(new ExternalLoginConfirmationViewModel { UserName = "" });

            Assert.False(account.ModelState.IsValid);
            // With the name rejected, nobody is signed in on the next request.
            Assert.Null(UserName());
        }

        [Fact]
        public void LastWayInCannotBeRemoved()
        {
            ExternalCallback(Guid.NewGuid().ToString());
            Controller("/Callback").ExternalLoginConfirmation(new ExternalLoginConfirmationViewModel { UserName = name });

            var login = Controller("/Manage").GetLogins().Single();
            var account = Controller("/Manage");
            account.RemoveLogin(login.LoginProvider, login.ProviderKey);

            // The account has only its Google login and no password, so the removal is refused and
            // the login stays.
            Assert.False(account.ModelState.IsValid);
            Assert.Single(Controller("/Manage").GetLogins());
        }
    }

    internal static class ContextExtensions
    {
        public static IAuthenticationManager Authentication(this AccountController account)
        {
            // Goes through HttpContext.Current, which Site.Request set, to the routed TestContext
            // whose Items hold the OWIN context stored there by the pipeline's Authenticate.
            return HttpContext.Current.Request.RequestContext.HttpContext.GetOwinContext().Authentication;
        }
    }
}
