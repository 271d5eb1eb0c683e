/*
 * Handles the forgot-password form: once page validation passes, the entered email is looked up as
 * a user name, and the form is swapped for a confirmation panel only for an existing user whose
 * email is confirmed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ProyectoCrudWS.Models;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.AspNet.Identity;

namespace ProyectoCrudWS.Account
{
    public class ForgotPassword : Page
    {
        protected PlaceHolder loginForm;
        protected PlaceHolder ErrorMessage;
        protected Literal FailureText;
        protected TextBox Email;
        protected PlaceHolder DisplayEmail;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Forgot(object sender, EventArgs e)
        {
            if (IsValid)
            {
                // Validate the user's email address
                var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                ApplicationUser user = manager.FindByName(Email.Text);
                // An unknown user and an unconfirmed email get the same message, and the form
                // stays visible so the user can try again.
                if (user == null || !manager.IsEmailConfirmed(user.Id))
                {
                    FailureText.Text = "El usuario no existe o no se ha confirmado.";
                    ErrorMessage.Visible = true;
                    return;
                }

                loginForm.Visible = false;
                DisplayEmail.Visible = true;
            }
        }
    }
}
