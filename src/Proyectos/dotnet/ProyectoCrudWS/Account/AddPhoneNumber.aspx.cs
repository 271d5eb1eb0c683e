/*
 * Starts phone-number verification: a click generates a change-phone token for the signed-in user
 * and the typed number, texts the token when an SMS service is configured, then sends the browser
 * to the verification page with the number in the query string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using ProyectoCrudWS.Models;

namespace ProyectoCrudWS.Account
{
    public class AddPhoneNumber : Page
    {
        protected Literal ErrorMessage;
        protected TextBox PhoneNumber;

        protected void PhoneNumber_Click(object sender, EventArgs e)
        {
            var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
            // Generate the token and send it
            var code = manager.GenerateChangePhoneNumberToken(User.Identity.GetUserId(), PhoneNumber.Text);
            // With no SMS service the token is still generated but never delivered; the redirect
            // happens either way.
            if (manager.SmsService != null)
            {
                var message = new IdentityMessage { Destination = PhoneNumber.Text, Body = "Su código de seguridad es " + code };
                manager.SmsService.Send(message);
            }
            Response.Redirect("/Account/VerifyPhoneNumber?PhoneNumber=" + HttpUtility.UrlEncode(PhoneNumber.Text));
        }
    }
}
