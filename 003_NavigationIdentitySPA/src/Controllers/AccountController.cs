/*
 * Implements the account views' data methods: password sign-in, registration, external provider
 * logins, and managing a signed-in user's password and logins. Each Get method is given the
 * current "view" navigation value and returns a model only for its own view, otherwise null, so
 * every control on the page can bind and only the matching one shows an item. Write methods record
 * failures as model state errors and, on success, sign in through the OWIN authentication manager
 * and move to another view with Navigate. One static UserManager serves every request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Principal;
using System.Web;
using System.Web.ModelBinding;
using System.Web.UI;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using Navigation;
using NavigationIdentitySPA.Models;

namespace NavigationIdentitySPA.Controllers
{
    /// <summary>
    /// The data methods of the account views. Each Get method answers only for its own view.
    /// </summary>
    public class AccountController
    {
        /// <summary>
        /// Static, so every controller instance and every request share this one manager and its
        /// store.
        /// </summary>
        private static readonly UserManager<IdentityUser> UserManager = new UserManager<IdentityUser>(new UserStore<IdentityUser>());

        /// <summary>
        /// Filled on first use by ModelState and then reused, so all errors from one controller
        /// instance go to the same dictionary.
        /// </summary>
        private ModelStateDictionary modelState;

        private HttpContextBase Context
        {
            // Reached through HttpContext.Current, so any member that uses it needs a live
            // request.
            get { return HttpContext.Current.Request.RequestContext.HttpContext; }
        }

        private IAuthenticationManager Authentication
        {
            get { return Context.GetOwinContext().Authentication; }
        }

        private string UserId
        {
            // Taken from the name-identifier claim of the signed-in identity, which SignIn puts
            // there through CreateIdentity.
            get { return Context.User.Identity.GetUserId(); }
        }

        /// <summary>
        /// The page's model state, shown by its validation summary; outside a page, or where Page has
        /// none (Mono), the controller's own.
        /// </summary>
        public ModelStateDictionary ModelState
        {
            get
            {
                if (modelState == null)
                {
                    var page = HttpContext.Current.Handler as Page;
                    modelState = page != null && typeof(Page).GetProperty("ModelState") != null ? PageModelState(page) : new ModelStateDictionary();
                }
                return modelState;
            }
        }

        // A method of its own, so that Mono, whose Page has no ModelState, never JIT-compiles it.
        private static ModelStateDictionary PageModelState(Page page)
        {
            return page.ModelState;
        }

        public IIdentity GetUser()
        {
            // Anonymous requests get null, so the other methods treat GetUser() != null as "signed
            // in".
            return Context.User != null && Context.User.Identity.IsAuthenticated ? Context.User.Identity : null;
        }

        public void LogOff()
        {
            // This must be the same authentication type that SignIn gives CreateIdentity, or the
            // sign-in cookie stays in place.
            Authentication.SignOut("ApplicationCookie");
            Navigate("Home");
        }

        public LoginViewModel GetLogin([NavigationData] string view)
        {
            // For example, view "Register" gives null here and a new model from GetRegister, so
            // only the register form shows an item.
            return view == "Login" ? new LoginViewModel() : null;
        }

        public void Login(LoginViewModel model, [NavigationData] string returnUrl)
        {
            // Null for an unknown name and for a wrong password alike, so both get the same
            // message.
            var user = UserManager.Find(model.UserName, model.Password);
            if (user == null)
            {
                ModelState.AddModelError("", "Invalid username or password.");
                return;
            }
            SignIn(user, model.RememberMe);
            if (!string.IsNullOrEmpty(returnUrl))
            {
                // A non-empty returnUrl is redirected to as given; otherwise the user goes to the
                // Home view.
                Context.Response.Redirect(returnUrl);
            }
            else
            {
                Navigate("Home");
            }
        }

        public RegisterViewModel GetRegister([NavigationData] string view)
        {
            return view == "Register" ? new RegisterViewModel() : null;
        }

        public void Register(RegisterViewModel model)
        {
            var user = new IdentityUser(model.UserName);
            // The && stops at a mismatch: the confirmation error is recorded and Create is never
            // called. Create's own errors, such as a short password or a taken name, go into model
            // state through Succeeded.
            if (Confirmed(model.Password, model.ConfirmPassword) && Succeeded(UserManager.Create(user, model.Password)))
            {
                SignIn(user, false);
                Navigate("Home");
            }
        }

        public IEnumerable<AuthenticationDescription> GetExternalLogins()
        {
            return Authentication.GetExternalAuthenticationTypes();
        }

        /// <summary>
        /// Sends the browser to the provider, which comes back to the Callback view.
        /// </summary>
        public void ExternalLogin(string provider)
        {
            // After the provider finishes, the browser returns to the link for the Callback view,
            // where GetExternalLogin handles the result.
            Authentication.Challenge(new AuthenticationProperties { RedirectUri = Link("Callback") }, provider);
        }

        /// <summary>
        /// Signs in the user of a known external login, or adds the login to the signed-in user;
        /// otherwise asks for a user name for a new user.
        /// </summary>
        public ExternalLoginConfirmationViewModel GetExternalLogin([NavigationData] string view)
        {
            if (view != "Callback")
            {
                return null;
            }
            // The cases are checked in order: a login already stored signs in its owner, a
            // signed-in user gets the login added, and anyone else gets the confirmation form.
            var info = Authentication.GetExternalLoginInfo();
            if (info == null)
            {
                Navigate("Failure");
                return null;
            }
            var user = UserManager.Find(info.Login);
            if (user != null)
            {
                SignIn(user, false);
                Navigate("Home");
                return null;
            }
            if (GetUser() != null)
            {
                // Errors from AddLogin only go into model state; the navigation to Manage happens
                // either way.
                Succeeded(UserManager.AddLogin(UserId, info.Login));
                // The login is now stored on the user, so the external cookie is no longer needed.
                Authentication.SignOut("ExternalCookie");
                Navigate("Manage");
                return null;
            }
            return new ExternalLoginConfirmationViewModel { UserName = info.DefaultUserName };
        }

        public void ExternalLoginConfirmation(ExternalLoginConfirmationViewModel model)
        {
            // The confirmation form posts in a later request, so the external login is read from
            // its cookie again.
            var info = Authentication.GetExternalLoginInfo();
            if (info == null)
            {
                Navigate("Failure");
                return;
            }
            var user = new IdentityUser(model.UserName);
            // The user is created without a password, so this login is at first its only way to
            // sign in.
            if (Succeeded(UserManager.Create(user)) && Succeeded(UserManager.AddLogin(user.Id, info.Login)))
            {
                SignIn(user, false);
                Navigate("Home");
            }
        }

        /// <summary>
        /// For a signed-in user only: anyone else is sent to log in.
        /// </summary>
        public IdentityUser GetManage([NavigationData] string view)
        {
            if (view != "Manage")
            {
                return null;
            }
            if (GetUser() == null)
            {
                // Unlike the other Get methods, this one throws rather than returning null when
                // nobody is signed in.
                throw new SecurityException("Manage is for a signed-in user.");
            }
            return UserManager.FindById(UserId);
        }

        public ManageUserViewModel GetChangePassword()
        {
            // HasPassword decides between this and GetSetPassword, so a signed-in user gets
            // exactly one of the two forms.
            return GetUser() != null && UserManager.HasPassword(UserId) ? new ManageUserViewModel() : null;
        }

        public void ChangePassword(ManageUserViewModel model)
        {
            if (Confirmed(model.NewPassword, model.ConfirmPassword)
                && Succeeded(UserManager.ChangePassword(UserId, model.OldPassword, model.NewPassword)))
            {
                Navigate("Manage");
            }
        }

        public ManageUserViewModel GetSetPassword()
        {
            return GetUser() != null && !UserManager.HasPassword(UserId) ? new ManageUserViewModel() : null;
        }

        public void SetPassword(ManageUserViewModel model)
        {
            if (Confirmed(model.NewPassword, model.ConfirmPassword) && Succeeded(UserManager.AddPassword(UserId, model.NewPassword)))
            {
                Navigate("Manage");
            }
        }

        public IEnumerable<LoginInfoViewModel> GetLogins()
        {
            // When nobody is signed in the list is null rather than empty.
            return GetUser() == null ? null : UserManager.GetLogins(UserId)
                .Select(l => new LoginInfoViewModel { LoginProvider = l.LoginProvider, ProviderKey = l.ProviderKey });
        }

        /// <summary>
        /// A login is removed only while the user keeps a password or another login.
        /// </summary>
        public void RemoveLogin(string loginProvider, string providerKey)
        {
            // For example, a user with no password and one login is refused; a password, or a
            // second login, lets the removal go ahead.
            if (!UserManager.HasPassword(UserId) && UserManager.GetLogins(UserId).Count <= 1)
            {
                ModelState.AddModelError("", "The last way to log in cannot be removed.");
                return;
            }
            UserManager.RemoveLogin(UserId, new UserLoginInfo(loginProvider, providerKey));
            Navigate("Manage");
        }

        private void SignIn(IdentityUser user, bool isPersistent)
        {
            // Any leftover external sign-in is cleared first, and the new identity is issued under
            // the "ApplicationCookie" type that LogOff signs out.
            Authentication.SignOut("ExternalCookie");
            Authentication.SignIn(new AuthenticationProperties { IsPersistent = isPersistent },
                UserManager.CreateIdentity(user, "ApplicationCookie"));
        }

        private bool Confirmed(string password, string confirmPassword)
        {
            if (password != confirmPassword)
            {
                ModelState.AddModelError("", "The password and confirmation password do not match.");
            }
            // Plain string equality, so two nulls also count as confirmed.
            return password == confirmPassword;
        }

        private bool Succeeded(IdentityResult result)
        {
            // Errors are added under the empty key, so the validation summary shows them as
            // page-level messages.
            foreach (var error in result.Errors)
            {
                ModelState.AddModelError("", error);
            }
            return result.Succeeded;
        }

        private static string Link(string view)
        {
            // The data starts empty, so only "view" is carried; other current navigation data,
            // such as returnUrl, is dropped.
            var data = new NavigationData();
            data.Add("view", view);
            return StateController.GetRefreshLink(data);
        }

        private static void Navigate(string view)
        {
            // Like Link, this carries only the view; it redirects instead of returning the
            // address.
            var data = new NavigationData();
            data.Add("view", view);
            StateController.Refresh(data);
        }
    }
}
