/*
 * Confirms a user's email when the page loads: the code and user id are read from the request and
 * passed to the user manager, and the success or error panel is shown depending on the outcome.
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
    public class Confirm : Page
    {
        protected PlaceHolder successPanel;
        protected HyperLink login;
        protected PlaceHolder errorPanel;

        protected String StatusMessage
        {
            get;
            private set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string code = IdentityHelper.GetCodeFromRequest(Request);
            string userId = IdentityHelper.GetUserIdFromRequest(Request);
            // A missing code or user id skips confirmation and falls through to the error panel,
            // as does a failed ConfirmEmail result.
            if (code != null && userId != null)
            {
                var manager = Context.GetOwinContext().GetUserManager<ApplicationUserManager>();
                var result = manager.ConfirmEmail(userId, code);
                if (result.Succeeded)
                {
                    successPanel.Visible = true;
                    return;
                }
            }
            successPanel.Visible = false;
            errorPanel.Visible = true;
        }
    }
}
