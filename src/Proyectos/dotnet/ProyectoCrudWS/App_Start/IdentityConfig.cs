/*
 * Builds the Identity managers that OWIN creates for each context. The user manager wraps a new
 * UserStore and gets an SMS service that passes each message's destination and body to
 * SmsGateway.Gateway.Send. The sign-in manager reuses the user manager already stored in the same
 * OWIN context, along with that context's authentication manager, so the user manager has to be
 * created in the context first.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using ProyectoCrudWS.Models;

namespace ProyectoCrudWS
{
    public class SmsService : IIdentityMessageService
    {
        public void Send(IdentityMessage message)
        {
            // Forwarding is synchronous: Send returns only after the gateway call does, and any
            // exception that call throws reaches the caller.
            SmsGateway.Gateway.Send(message.Destination, message.Body);
        }
    }

    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(IUserStore<ApplicationUser> store)
            : base(store)
        {
        }

        public static ApplicationUserManager Create(IdentityFactoryOptions<ApplicationUserManager> options, IOwinContext context)
        {
            var manager = new ApplicationUserManager(new UserStore<ApplicationUser>());
            manager.SmsService = new SmsService();
            return manager;
        }
    }

    public class ApplicationSignInManager : SignInManager<ApplicationUser, string>
    {
        public ApplicationSignInManager(ApplicationUserManager userManager, IAuthenticationManager authenticationManager)
            : base(userManager, authenticationManager)
        {
        }

        public static ApplicationSignInManager Create(IdentityFactoryOptions<ApplicationSignInManager> options, IOwinContext context)
        {
            return new ApplicationSignInManager(context.GetUserManager<ApplicationUserManager>(), context.Authentication);
        }
    }
}
