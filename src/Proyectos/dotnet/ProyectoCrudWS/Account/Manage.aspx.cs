/*
 * Account management page for the signed-in user. Each load reads phone, two-factor and
 * external-login data through the user manager. Only on the first load does it choose between the
 * change-password and create-password links and turn an 'm' query value into a success message.
 * The button handlers remove the phone number or toggle two-factor and then redirect back to this
 * page, so the next load reflects the change.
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
    public class Manage : System.Web.UI.Page
    {
        protected PlaceHolder successMessage;
        protected HyperLink ChangePassword;
        protected HyperLink CreatePassword;
        protected Label PhoneNumber;

        protected String SuccessMessage
        {
            get;
            private set;
        }

        private bool HasPassword(ApplicationUserManager manager)
        {
            return manager.HasPassword(User.Identity.GetUserId());
        }

        public bool HasPhoneNumber { get; private set; }

        public bool TwoFactorEnabled { get; private set; }

        public bool TwoFactorBrowserRemembered { get; private set; }

        public int LoginsCount { get; set; }

        protected void Page_Load()
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            HasPhoneNumber = String.IsNullOrEmpty(manager.GetPhoneNumber(User.Identity.GetUserId()));


            TwoFactorEnabled = manager.GetTwoFactorEnabled(User.Identity.GetUserId());

            LoginsCount = manager.GetLogins(User.Identity.GetUserId()).Count;

            var authenticationManager = HttpContext.Current.GetOwinContext().Authentication;

            // Postbacks skip this block, so link visibility and the success message are only
            // worked out on the initial request.
            if (!IsPostBack)
            {
                // Determine the sections to render
                if (HasPassword(manager))
                {
                    ChangePassword.Visible = true;
                }
                else
                {
                    // Without a password only the create link should show, so ChangePassword is
                    // hidden explicitly; the other branch leaves CreatePassword untouched.
                    CreatePassword.Visible = true;
                    ChangePassword.Visible = false;
                }

                // Mostrar el mensaje de éxito
                var message = Request.QueryString["m"];
                if (message != null)
                {
                    // Quitar el mensaje de parámetro de cadena de consulta de la dirección URL de acción
                    Form.Action = ResolveUrl("~/Account/Manage");

                    // Each known key maps to a fixed text; any other value, such as m=foo, yields
                    // an empty string, so the success panel stays hidden.
                    SuccessMessage =
                        message == "ChangePwdSuccess" ? "Su contraseña se ha cambiado."
                        : message == "SetPwdSuccess" ? "Su contraseña se ha establecido."
                        : message == "RemoveLoginSuccess" ? "La cuenta se quitó."
                        : message == "AddPhoneNumberSuccess" ? "Se ha agregado el número de teléfono"
                        : message == "RemovePhoneNumberSuccess" ? "Se ha quitado el número de teléfono"
                        : String.Empty;
                    successMessage.Visible = !String.IsNullOrEmpty(SuccessMessage);
                }
            }
        }

        /// <summary>
        /// Copies each identity error into ModelState under an empty key, making it a page-level
        /// rather than a field-level error.
        /// </summary>
        private void AddErrors(IdentityResult result)
        {
            foreach (var error in result.Errors)
            {
                ModelState.AddModelError("", error);
            }
        }

        protected void RemovePhone_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            var signInManager = Context.GetOwinContext().Get<ApplicationSignInManager>();
            var result = manager.SetPhoneNumber(User.Identity.GetUserId(), null);
            // A failed update returns silently, with no message and no redirect, so the page
            // simply re-renders.
            if (!result.Succeeded)
            {
                return;
            }
            var user = manager.FindById(User.Identity.GetUserId());
            if (user != null)
            {
                // Signing in again reissues the authentication cookie from the updated user record
                // before redirecting with the success key; if the user cannot be found, no
                // redirect happens.
                signInManager.SignIn(user, isPersistent: false, rememberBrowser: false);
                Response.Redirect("/Account/Manage?m=RemovePhoneNumberSuccess");
            }
        }

        protected void TwoFactorDisable_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            // The IdentityResult is ignored, and the redirect carries no 'm' key, so no success
            // message is shown either way; the enable handler below behaves the same.
            manager.SetTwoFactorEnabled(User.Identity.GetUserId(), false);
            Response.Redirect("/Account/Manage");
        }

        protected void TwoFactorEnable_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            manager.SetTwoFactorEnabled(User.Identity.GetUserId(), true);
            Response.Redirect("/Account/Manage");
        }
    }
}
