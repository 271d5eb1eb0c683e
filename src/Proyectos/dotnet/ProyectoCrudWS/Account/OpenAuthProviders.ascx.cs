/*
 * A user control whose only member is a settable ReturnUrl string.
 */
using System.Web.UI;

namespace ProyectoCrudWS.Account
{
    public class OpenAuthProviders : UserControl
    {
        public string ReturnUrl { get; set; }
    }
}
