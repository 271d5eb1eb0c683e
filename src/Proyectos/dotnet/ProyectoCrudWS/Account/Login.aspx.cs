/*
 * Signs users in with email and password. Page_Load prepares the register link and the
 * external-login control with any ReturnUrl from the query string. LogIn then runs a password
 * sign-in and routes by status: success goes back to the ReturnUrl, lockout and two-factor cases
 * go to their own pages, and anything else shows an error message on this page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;
using ProyectoCrudWS.Models;

namespace ProyectoCrudWS.Account
{
    public class Login : Page
    {
        protected PlaceHolder ErrorMessage;
        protected Literal FailureText;
        protected TextBox Email;
        protected TextBox Password;
        protected CheckBox RememberMe;
        protected HyperLink RegisterHyperLink;
        protected OpenAuthProviders OpenAuthLogin;

        protected void Page_Load(object sender, EventArgs e)
        {
            RegisterHyperLink.NavigateUrl = "Register";
            OpenAuthLogin.ReturnUrl = Request.QueryString["ReturnUrl"];
            // The encoded value is appended to the register link so registering keeps the original
            // destination; UrlEncode returns null for a missing parameter, which the emptiness
            // check then skips.
            var returnUrl = HttpUtility.UrlEncode(Request.QueryString["ReturnUrl"]);
            if (!String.IsNullOrEmpty(returnUrl))
            {
                RegisterHyperLink.NavigateUrl += "?ReturnUrl=" + returnUrl;
            }
        }

        protected void LogIn(object sender, EventArgs e)
        {
            // IsValid reflects the page's validators; when it is false no sign-in is attempted.
            if (IsValid)
            {
                // Validar la contraseña del usuario
                var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var signinManager = Context.GetOwinContext().GetUserManager<ApplicationSignInManager>();

                // This doen't count login failures towards account lockout
                // To enable password failures to trigger lockout, change to shouldLockout: true
                var result = signinManager.PasswordSignIn(Email.Text, Password.Text, RememberMe.Checked, shouldLockout: false);
                
                switch (result)
                {
                    case SignInStatus.Success:
                        IdentityHelper.RedirectToReturnUrl(Request.QueryString["ReturnUrl"], Response);
                        break;
                    case SignInStatus.LockedOut:
                        Response.Redirect("/Account/Lockout");
                        break;
                    case SignInStatus.RequiresVerification:
                        // RememberMe is formatted as True or False in the query string, and
                        // passing true as the second argument ends the current response right
                        // after the redirect.
                        Response.Redirect(String.Format("/Account/TwoFactorAuthenticationSignIn?ReturnUrl={0}&RememberMe={1}", 
                                                        Request.QueryString["ReturnUrl"],
                                                        RememberMe.Checked),
                                          true);
                        break;
                    // The default label also catches any status not listed above, so every
                    // unexpected result shows the generic failure message.
                    case SignInStatus.Failure:
                    default:
                        FailureText.Text = "Intento de inicio de sesión no válido";
                        ErrorMessage.Visible = true;
                        break;
                }
            }
        }
    }
}
