// Stand-in for the Microsoft.AspNet.Identity.Core and .Owin packages: the user manager and the password sign-in.
// Its own rules, where the real package has token providers and a cookie middleware:
// - An e-mail confirmation code is the lowercase hex SHA-256 of "Confirmation:{user Id}:{SecurityStamp}".
// - A phone number token: the SHA-256 of "PhoneNumber:{number}:{user Id}:{SecurityStamp}:{UTC ticks / 3 minutes}",
//   its first 4 bytes as an unsigned integer modulo 1,000,000, in 6 digits.
// - The sign-in cookie is System.Web's forms authentication ticket, named by the user's Id.
// - Password hashes are Identity 2's: Base64 of 0x00, a 16-byte salt and 32 bytes of PBKDF2-HMAC-SHA1 (1000 rounds).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web.Security;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.Owin.Security;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        /// <summary>
        /// In this stub a result built with no errors succeeds; in the package this constructor
        /// always gives a failed result, and only Success succeeds.
        /// </summary>
        public IdentityResult(params string[] errors) { Errors = errors; }
        public static IdentityResult Success => new IdentityResult();
        public bool Succeeded => !Errors.Any();
        public IEnumerable<string> Errors { get; private set; }
    }

    public class IdentityMessage
    {
        public string Destination { get; set; }
        public string Body { get; set; }
    }

    public interface IIdentityMessageService
    {
        void Send(IdentityMessage message);
    }

    public class UserLoginInfo
    {
        public string LoginProvider { get; set; }
        public string ProviderKey { get; set; }
    }

    public interface IUserStore<TUser>
    {
        TUser FindById(string userId);
        TUser FindByName(string userName);
        void Update(TUser user);
        IList<UserLoginInfo> GetLogins(TUser user);
    }

    public static class IdentityExtensions
    {
        /// <summary>
        /// Gives the identity's Name; the package instead reads a ClaimsIdentity's NameIdentifier
        /// claim and gives null for any other identity.
        /// </summary>
        public static string GetUserId(this IIdentity identity) => identity.Name;
    }

    public class UserManager<TUser> where TUser : IdentityUser
    {
        public UserManager(IUserStore<TUser> store) { Store = store; }
        protected IUserStore<TUser> Store { get; private set; }
        public IIdentityMessageService SmsService { get; set; }

        public TUser FindById(string userId) => Store.FindById(userId);
        public TUser FindByName(string userName) => Store.FindByName(userName);
        public bool IsEmailConfirmed(string userId) => FindById(userId).EmailConfirmed;
        public bool HasPassword(string userId) => FindById(userId).PasswordHash != null;
        public string GetPhoneNumber(string userId) => FindById(userId).PhoneNumber;
        public bool GetTwoFactorEnabled(string userId) => FindById(userId).TwoFactorEnabled;
        public IList<UserLoginInfo> GetLogins(string userId) => Store.GetLogins(FindById(userId));
        /// <summary>
        /// Unlike the package, neither this nor SetPhoneNumber renews the SecurityStamp, and Update
        /// skips user validation, so both always report success.
        /// </summary>
        public IdentityResult SetTwoFactorEnabled(string userId, bool enabled) => Update(FindById(userId), user => user.TwoFactorEnabled = enabled);

        public IdentityResult SetPhoneNumber(string userId, string phoneNumber) => Update(FindById(userId), user => { user.PhoneNumber = phoneNumber; user.PhoneNumberConfirmed = false; });

        public IdentityResult ConfirmEmail(string userId, string token)
        {
            var user = FindById(userId);
            // An unknown userId gives "Invalid token." here; the package throws
            // InvalidOperationException instead.
            if (user == null || token != string.Concat(Hash("Confirmation", user.Id, user.SecurityStamp).Select(b => b.ToString("x2"))))
            {
                return new IdentityResult("Invalid token.");
            }
            return Update(user, u => u.EmailConfirmed = true);
        }

        public string GenerateChangePhoneNumberToken(string userId, string phoneNumber)
        {
            var user = FindById(userId);
            var hash = Hash("PhoneNumber", phoneNumber, user.Id, user.SecurityStamp, DateTime.UtcNow.Ticks / TimeSpan.FromMinutes(3).Ticks);
            return (BitConverter.ToUInt32(hash, 0) % 1000000).ToString("D6");
        }

        public bool CheckPassword(TUser user, string password)
        {
            var hash = Convert.FromBase64String(user.PasswordHash ?? "");
            if (hash.Length != 49 || hash[0] != 0)
            {
                return false;
            }
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, hash.Skip(1).Take(16).ToArray(), 1000))
            {
                return pbkdf2.GetBytes(32).SequenceEqual(hash.Skip(17));
            }
        }

        IdentityResult Update(TUser user, Action<TUser> change)
        {
            change(user);
            Store.Update(user);
            return IdentityResult.Success;
        }

        static byte[] Hash(params object[] parts)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join(":", parts)));
            }
        }
    }
}

namespace Microsoft.AspNet.Identity.Owin
{
    public enum SignInStatus { Success, LockedOut, RequiresVerification, Failure }

    public class SignInManager<TUser, TKey> where TUser : IdentityUser
    {
        public SignInManager(UserManager<TUser> userManager, IAuthenticationManager authenticationManager)
        {
            UserManager = userManager;
            AuthenticationManager = authenticationManager;
        }

        public UserManager<TUser> UserManager { get; set; }
        public IAuthenticationManager AuthenticationManager { get; set; }

        public void SignIn(TUser user, bool isPersistent, bool rememberBrowser) => FormsAuthentication.SetAuthCookie(user.Id, isPersistent);

        // Failed passwords are not counted towards lockout: the only caller passes shouldLockout: false.
        public SignInStatus PasswordSignIn(string userName, string password, bool isPersistent, bool shouldLockout)
        {
            var user = UserManager.FindByName(userName);
            if (user == null)
            {
                return SignInStatus.Failure;
            }
            if (user.LockoutEnabled && user.LockoutEndDateUtc > DateTime.UtcNow)
            {
                return SignInStatus.LockedOut;
            }
            if (!UserManager.CheckPassword(user, password))
            {
                return SignInStatus.Failure;
            }
            // Here every two-factor user gets RequiresVerification; the package also requires a
            // valid two-factor provider and a browser that is not remembered, and it sets a
            // two-factor cookie.
            if (user.TwoFactorEnabled)
            {
                return SignInStatus.RequiresVerification;
            }
            SignIn(user, isPersistent, rememberBrowser: false);
            return SignInStatus.Success;
        }
    }
}
