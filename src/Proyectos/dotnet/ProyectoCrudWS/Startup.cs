/*
 * Registers the Identity manager factories with OWIN; the user manager comes first because the
 * sign-in manager's factory reads it from the context.
 */
using Microsoft.Owin;
using Owin;

[assembly: OwinStartup(typeof(ProyectoCrudWS.Startup))]
namespace ProyectoCrudWS
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            app.CreatePerOwinContext<ApplicationUserManager>(ApplicationUserManager.Create);
            app.CreatePerOwinContext<ApplicationSignInManager>(ApplicationSignInManager.Create);
        }
    }
}
