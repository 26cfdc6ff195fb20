// Stand-in for Microsoft.AspNet.Identity: the user manager, users, logins and results that the
// site's AccountController uses. Its database is not rebuilt: the user store keeps the users in
// memory for the life of the application. Passwords are kept hashed (PBKDF2 with a salt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.Owin.Security;

namespace Microsoft.AspNet.Identity
{
    public class UserLoginInfo
    {
        public UserLoginInfo(string loginProvider, string providerKey)
        {
            LoginProvider = loginProvider;
            ProviderKey = providerKey;
        }

        public string LoginProvider { get; }
        public string ProviderKey { get; }
    }

    public class IdentityResult
    {
        public IdentityResult(params string[] errors)
        {
            Errors = errors;
        }

        public static IdentityResult Success { get; } = new IdentityResult();

        /// <summary>
        /// An IdentityResult built with no errors succeeds in this stub, whereas in ASP.NET
        /// Identity the constructor always makes a failed result.
        /// </summary>
        public bool Succeeded { get { return !Errors.Any(); } }
        public IEnumerable<string> Errors { get; }
    }

    public static class IdentityExtensions
    {
        public static string GetUserId(this IIdentity identity)
        {
            var claim = ((ClaimsIdentity)identity).FindFirst(ClaimTypes.NameIdentifier);
            return claim == null ? null : claim.Value;
        }
    }

    public class UserManager<TUser> where TUser : IdentityUser
    {
        private readonly List<TUser> users;

        public UserManager(UserStore<TUser> store)
        {
            users = store.Users;
        }

        public IdentityResult Create(TUser user)
        {
            lock (users)
            {
                if (string.IsNullOrWhiteSpace(user.UserName))
                {
                    return new IdentityResult("Name cannot be null or empty.");
                }
                if (users.Any(u => u.UserName.Equals(user.UserName, StringComparison.OrdinalIgnoreCase)))
                {
                    return new IdentityResult("Name " + user.UserName + " is already taken.");
                }
                users.Add(user);
                return IdentityResult.Success;
            }
        }

        public IdentityResult Create(TUser user, string password)
        {
            var result = CheckPassword(password);
            if (!result.Succeeded)
            {
                return result;
            }
            user.PasswordHash = HashPassword(password);
            return Create(user);
        }

        public TUser FindById(string userId)
        {
            lock (users) return users.FirstOrDefault(u => u.Id == userId);
        }

        public TUser Find(string userName, string password)
        {
            TUser user;
            lock (users) user = users.FirstOrDefault(u => u.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase));
            return user != null && VerifyPassword(user.PasswordHash, password) ? user : null;
        }

        public TUser Find(UserLoginInfo login)
        {
            lock (users) return users.FirstOrDefault(u => u.Logins.Any(l => Same(l, login)));
        }

        public IList<UserLoginInfo> GetLogins(string userId)
        {
            // An unknown user id gives a NullReferenceException here, whereas Identity's
            // UserManager throws InvalidOperationException for it; HasPassword and the other
            // lookups here behave the same way.
            lock (users) return FindById(userId).Logins.ToList();
        }

        public IdentityResult AddLogin(string userId, UserLoginInfo login)
        {
            lock (users)
            {
                if (Find(login) != null)
                {
                    return new IdentityResult("A user with that external login already exists.");
                }
                FindById(userId).Logins.Add(login);
                return IdentityResult.Success;
            }
        }

        public IdentityResult RemoveLogin(string userId, UserLoginInfo login)
        {
            lock (users) FindById(userId).Logins.RemoveAll(l => Same(l, login));
            return IdentityResult.Success;
        }

        public bool HasPassword(string userId)
        {
            return FindById(userId).PasswordHash != null;
        }

        public IdentityResult ChangePassword(string userId, string currentPassword, string newPassword)
        {
            var user = FindById(userId);
            if (!VerifyPassword(user.PasswordHash, currentPassword))
            {
                return new IdentityResult("Incorrect password.");
            }
            return SetPassword(user, newPassword);
        }

        public IdentityResult AddPassword(string userId, string password)
        {
            var user = FindById(userId);
            if (user.PasswordHash != null)
            {
                return new IdentityResult("User already has a password set.");
            }
            return SetPassword(user, password);
        }

        public ClaimsIdentity CreateIdentity(TUser user, string authenticationType)
        {
            // Only the id and name claims are added; Identity's own ClaimsIdentityFactory also
            // adds an identity-provider claim and the user's role claims.
            return new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, user.Id),
                new Claim(ClaimTypes.Name, user.UserName)
            }, authenticationType);
        }

        private static IdentityResult SetPassword(TUser user, string password)
        {
            var result = CheckPassword(password);
            if (result.Succeeded)
            {
                user.PasswordHash = HashPassword(password);
            }
            return result;
        }

        private static IdentityResult CheckPassword(string password)
        {
            return password != null && password.Length >= 6 ? IdentityResult.Success
                : new IdentityResult("Passwords must be at least 6 characters.");
        }

        private static bool Same(UserLoginInfo a, UserLoginInfo b)
        {
            return a.LoginProvider == b.LoginProvider && a.ProviderKey == b.ProviderKey;
        }

        private static string HashPassword(string password)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, 16, 1000))
            {
                // The stored value is the salt followed by the subkey; Identity's hasher puts a
                // format-marker byte first, so hashes from the two do not match.
                return Convert.ToBase64String(pbkdf2.Salt.Concat(pbkdf2.GetBytes(32)).ToArray());
            }
        }

        private static bool VerifyPassword(string passwordHash, string password)
        {
            if (passwordHash == null || password == null)
            {
                return false;
            }
            var stored = Convert.FromBase64String(passwordHash);
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, stored.Take(16).ToArray(), 1000))
            {
                return pbkdf2.GetBytes(32).SequenceEqual(stored.Skip(16));
            }
        }
    }
}

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public IdentityUser(string userName)
        {
            Id = Guid.NewGuid().ToString();
            UserName = userName;
        }

        public string Id { get; }
        public string UserName { get; set; }
        public string PasswordHash { get; set; }
        internal List<UserLoginInfo> Logins { get; } = new List<UserLoginInfo>();
    }

    /// <summary>
    /// The users, in memory for the life of the application.
    /// </summary>
    public class UserStore<TUser> where TUser : IdentityUser
    {
        internal List<TUser> Users { get; } = new List<TUser>();
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public class ExternalLoginInfo
    {
        public UserLoginInfo Login { get; set; }
        public string DefaultUserName { get; set; }
    }

    public static class AuthenticationManagerExtensions
    {
        /// <summary>
        /// The external sign-in held by the ExternalCookie, or null when there is none.
        /// </summary>
        public static ExternalLoginInfo GetExternalLoginInfo(this IAuthenticationManager manager)
        {
            var result = manager.AuthenticateAsync("ExternalCookie").Result;
            var id = result == null ? null : result.Identity.FindFirst(ClaimTypes.NameIdentifier);
            if (id == null)
            {
                return null;
            }
            var name = result.Identity.Name;
            return new ExternalLoginInfo
            {
                Login = new UserLoginInfo(id.Issuer, id.Value),
                DefaultUserName = name == null ? null : name.Replace(" ", "")
            };
        }
    }
}
