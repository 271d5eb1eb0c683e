/*
 * Code-behind for the lockout page; it carries no logic of its own.
 */
using System;

namespace ProyectoCrudWS.Account
{
    public class Lockout : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
